using UnityEngine;

public class RestoreAds : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    public void RestoreAdsNow()
    {
        // Turns ads back on; no ad is loaded here.
        PlayerPrefs.SetInt("Ads", 1);
    }
}
