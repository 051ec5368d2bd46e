/*
 * Keeps one persistent ad controller across scenes that shows banner and interstitial ads while
 * the "Ads" pref is 1, and tracks a play counter in "AdsCounter". Start claims the singleton,
 * turns ads on by default on first run, creates the ad objects and preloads an interstitial, while
 * later copies destroy themselves. ShowInterstitial falls back to a Unity Ads placement when no
 * interstitial is loaded, then requests a new one. The counter is reset only when an AdMob
 * interstitial is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdmobAdManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Start; ShowAdAfterGame, ShowAdOnStart and ShowInterstitial reach
    /// the manager through it.
    /// </summary>
    public static AdmobAdManager Instance { get; set; }

    public string bannerID, bannerID_IOS;
    public string interstitialID, interstitialID_IOS;

    BannerView bannerView;
    /// <summary>
    /// Replaced with a new object on each load request in LoadNewInterstitial, so callers must go
    /// through this field rather than keep their own reference.
    /// </summary>
    InterstitialAd interstitial;

    /// <summary>
    /// When true, ShowInterstitial may show the Unity Ads placement named by unityAdsID if no AdMob
    /// interstitial is loaded.
    /// </summary>
    public bool canUseUnityInterstitials = true;
    public string unityAdsID = "video";

    // Use this for initialization
    void Start()
    {
        // Only the first instance runs setup; a duplicate, e.g. from reloading the scene that
        // holds this object, is destroyed at once.
        if (Instance == null)
        {
            //Setup player pref value to show ads by default
            if (!PlayerPrefs.HasKey("Ads"))
            {
                // A missing key means first run, so ads start enabled; RemoveAdsScript later sets
                // it to 0.
                PlayerPrefs.SetInt("Ads", 1);
            }

            // Setup player prefs value to mark the app startup while ads are enabled
            if (PlayerPrefs.GetInt("Ads") == 1)
            {
                PlayerPrefs.SetInt("AdStartup", 1);
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Must be assigned before LoadNewInterstitial runs, because that method calls IsLoaded
            // on it.
            interstitial = new InterstitialAd(interstitialID);
            bannerView = new BannerView(bannerID, AdSize.Banner, AdPosition.Top);
            LoadNewInterstitial();
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    //Show Banner
    public void ShowBanner(AdPosition bannerPosition)
    {
        Debug.Log("attempt to show Banner");
        
        if (PlayerPrefs.GetInt("Ads", 1) == 1)
        {
            Debug.Log("showBanner...");
            // A new BannerView is created on each call with the requested position; HideBanner
            // hides and destroys the current one.
            bannerView = new BannerView(bannerID, AdSize.Banner, bannerPosition);
            AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).AddKeyword("Game").AddKeyword("Games").AddKeyword("Kids").AddKeyword("Children").AddKeyword("Platformer").AddKeyword("Cute").AddKeyword("Singleplayer").AddKeyword("Apps").AddKeyword("Arcade").AddKeyword("Adventure").AddKeyword("Mobile").AddKeyword("Taxi").Build();
            bannerView.LoadAd(request);
            bannerView.Show();
        }
    }

    //Hide the Banner
    public void HideBanner()
    {
        Debug.Log("hide Banner");
        bannerView.Hide();
        bannerView.Destroy();
    }

    //SHow Interstitial ads
    public void ShowInterstitial()
    {
        Debug.Log("attempt to show Interstitial");
        if (PlayerPrefs.GetInt("Ads", 1) == 1)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                // Resets the count that ShowAdOnStart compares against requiredAdCounter.
                PlayerPrefs.SetInt("AdsCounter", 0);
            }
            else if (canUseUnityInterstitials && Advertisement.IsReady(unityAdsID))
            {
                Advertisement.Show(unityAdsID);
            }


            // Runs after either branch, but does nothing while the current interstitial is still
            // loaded, e.g. after the Unity Ads fallback was shown.
            LoadNewInterstitial();
        }
    }

    // Request Interstitial ads
    public void LoadNewInterstitial()
    {
        // Skipped when an ad is already loaded, so a ready ad isn't replaced, and skipped while
        // ads are off.
        if (!interstitial.IsLoaded() && PlayerPrefs.GetInt("Ads", 1) == 1)
        {
            interstitial = new InterstitialAd(interstitialID);
            HashSet<string> keywords = new HashSet<string>();
            keywords.Add("game");
            keywords.Add("games");
            keywords.Add("male game");
            keywords.Add("female game");
            keywords.Add("child");

            AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).AddKeyword("Game").AddKeyword("Games").AddKeyword("Kids").AddKeyword("Children").AddKeyword("Platformer").AddKeyword("Cute").AddKeyword("Singleplayer").AddKeyword("Apps").AddKeyword("Arcade").AddKeyword("Adventure").AddKeyword("Mobile").AddKeyword("Taxi").Build();

            interstitial.LoadAd(request);
        }
    }

    /// <summary>
    /// A missing "AdsCounter" key reads as 0, so the first call with value 1 stores 1.
    /// </summary>
    public void IncreaseCounter(int value)
    {
        if ((PlayerPrefs.GetInt("Ads") == 1))
        {
            int currentAdCountValue = PlayerPrefs.GetInt("AdsCounter");
            PlayerPrefs.SetInt("AdsCounter", currentAdCountValue + value);
        }
    }

    public int GetAdsCounter()
    {
        int currentAdCountValue = PlayerPrefs.GetInt("AdsCounter");
        return currentAdCountValue;
    }

    /// <summary>
    /// Polled every frame by ShowInterstitial to set its button's interactable state.
    /// </summary>
    public bool interstitialIsReady()
    {
        return interstitial.IsLoaded();
    }
}
