/*
 * On each start of its scene, shows an interstitial once "AdsCounter" has reached
 * requiredAdCounter; otherwise it counts this start and preloads an ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ShowAdOnStart : MonoBehaviour
{
    public int requiredAdCounter = 3;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("Ads") == 1)
        {
            if (AdmobAdManager.Instance)
            {
                // With the default 3, starts raise the counter 0 → 1 → 2 → 3 and the fourth start
                // shows the ad; the counter resets only if an AdMob interstitial was shown.
                if (PlayerPrefs.GetInt("AdsCounter") >= requiredAdCounter)
                {
                    AdmobAdManager.Instance.ShowInterstitial();
                }
                else
                {
                    AdmobAdManager.Instance.IncreaseCounter(1);
                    AdmobAdManager.Instance.LoadNewInterstitial();
                }
            }
        }
    }
}
