/*
 * Mirrors a saved "CrystalsAllowed" flag into the UI toggle at start. When the toggle changes, it
 * writes the flag back to PlayerPrefs and to PlayerCountManager.instance.allCrystals, which
 * SpeedBonus reads to hide optional speed bonuses.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AllowAllCrystalsToggle : MonoBehaviour
{
    public Toggle myToggle;

    void Start()
    {
        // A missing key defaults to 1, so crystals start allowed on a first run.
        int crystalValue = PlayerPrefs.GetInt("CrystalsAllowed", 1);
        if (crystalValue == 1)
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
        if (myToggle.isOn)
        {
            PlayerPrefs.SetInt("CrystalsAllowed", 1);
            PlayerCountManager.instance.allCrystals = true;
        }
        else
        {
            PlayerPrefs.SetInt("CrystalsAllowed", 0);
            PlayerCountManager.instance.allCrystals = false;
        }
    }

}
