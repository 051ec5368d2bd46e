/*
 * Turns ads off by setting the "Ads" pref the ad code reads to 0.
 */
using UnityEngine;

public class RemoveAdsScript : MonoBehaviour {

    public void RemoveAdsNow()
    {
        PlayerPrefs.SetInt("Ads", 0);
        Debug.Log("Ads removed");
    }

}
