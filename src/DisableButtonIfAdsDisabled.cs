/*
 * Deactivates its object once the "Ads" pref becomes 0, checking once per second.
 */
using UnityEngine;
using System.Collections;

public class DisableButtonIfAdsDisabled : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(KeepCheckingForAdsEnabled());
        
    }

    IEnumerator KeepCheckingForAdsEnabled()
    {
        while (true)
        {
            // A missing key counts as ads on; deactivating the object also stops this coroutine,
            // so the object doesn't come back by itself.
            if(PlayerPrefs.GetInt("Ads", 1) == 0)
            {
                gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(1);
        }
    }
}
