/*
 * Same pattern as the crystals toggle, but for the "ShieldAllowed" key and
 * PlayerCountManager.instance.allowShields, which SpeedBonus checks to deactivate shield pickups.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AllowShieldToggle : MonoBehaviour
{
    public Toggle myToggle;

    void Start()
    {
        // With no saved value, shields default to allowed.
        int shieldValue = PlayerPrefs.GetInt("ShieldAllowed", 1);
        if(shieldValue == 1)
        {
            myToggle.isOn = true;
        }
        else
        {
            myToggle.isOn = false;
        }
    }

    public void HandleToggleSwitch()
    {
        if(myToggle.isOn)
        {
            PlayerPrefs.SetInt("ShieldAllowed", 1);
            PlayerCountManager.instance.allowShields = true;
        }
        else
        {
            PlayerPrefs.SetInt("ShieldAllowed", 0);
            PlayerCountManager.instance.allowShields = false;
        }
    }
    
}
