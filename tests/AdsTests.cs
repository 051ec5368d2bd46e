/*
 * Exercises the ad, analytics and rate-app components against the engine's recording fakes,
 * reading back shown interstitials, banners, Unity Ads showings, analytics events and opened URLs
 * as lists. Helpers rebuild the ad manager as a fresh launch, load scenes through registered
 * builders and count games until an ad appears. Within a test, PlayerPrefs carry state between
 * simulated launches, such as AdsCounter, AdStartingDay and AppRateCounter. The rate tests read
 * the ratePanel and rate fields, which each LaunchMenu call replaces.
 */
using System;
using System.Linq;
using System.Threading;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AdsTests : GameTest
{
    /// <summary>
    /// Set by the builder that LaunchMenu passes to Load, so both refer to the objects of the
    /// latest menu launch.
    /// </summary>
    GameObject ratePanel;
    RateAppCounterCanvas rate;

    /// <summary>A new app launch: the last manager is gone, a new one starts.</summary>
    static AdmobAdManager LaunchAds()
    {
        // The previous singleton is destroyed and a frame is run before the new one is made, so
        // the new manager starts as on a fresh launch rather than beside the old instance. The
        // interstitial ID set here is the AdUnitId that the first test expects.
        if (AdmobAdManager.Instance) Object.Destroy(AdmobAdManager.Instance.gameObject);
        Engine.Step();
        AdmobAdManager ads = Build.Make<AdmobAdManager>("AdmobAdManager", a => a.interstitialID = "interstitial");
        Engine.Step();
        return ads;
    }

    static void Load(string scene, Action build)
    {
        // The builder is registered under the scene name before loading. The step afterwards runs
        // the rebuilt scene's objects before the caller inspects them.
        Engine.RegisterScene(scene, build);
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    static Button ShowAdButton()
    {
        // The Button is added in the builder so GetComponent finds it at once, and its click is
        // wired to ShowInterstitialNow by hand.
        ShowInterstitial show = Build.Make<ShowInterstitial>("ShowAdButton", s => s.gameObject.AddComponent<Button>());
        Button button = show.GetComponent<Button>();
        button.onClick.AddListener(show.ShowInterstitialNow);
        Engine.Step();
        return button;
    }

    static int GamesUntilAd(ShowAdAfterGame after)
    {
        // Shown accumulates for the whole test, so the count is taken first and an ad is detected
        // as growth past it. Each pass plays one game scoring one point, then asks for an ad. The
        // result is the number of the game that showed the first ad, from 1 to 50, or 0 when none
        // appears in 50 games.
        int shown = InterstitialAd.Shown.Count;
        for (int game = 1; game <= 50; game++)
        {
            after.IncreaseScore(1);
            after.TryToShowAdd();
            if (InterstitialAd.Shown.Count > shown) return game;
        }
        return 0;
    }

    /// <summary>Launches the menu with its rate panel; true when the panel opened.</summary>
    bool LaunchMenu()
    {
        Load("Menu", () =>
        {
            ratePanel = new GameObject("RatePanel");
            ratePanel.SetActive(false);
            rate = Build.Make<RateAppCounterCanvas>("RateAppCanvas", r => r.panelToActivate = ratePanel);
        });
        // The panel starts inactive in the builder, so an active panel here means the rate canvas
        // opened it during this launch.
        return ratePanel.activeSelf;
    }

    [Fact]
    public void FirstLaunchPreloadsAnInterstitialTheButtonShowsAndTheBannerShowsAndHides()
    {
        AdmobAdManager ads = LaunchAds();
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
        // A counter of 2 before the click checks that showing through the button resets it to 0
        // rather than counting up.
        PlayerPrefs.SetInt("AdsCounter", 2);
        Button button = ShowAdButton();
        Assert.True(button.interactable);
        button.onClick.Invoke();
        Assert.Equal("interstitial", Assert.Single(InterstitialAd.Shown).AdUnitId);
        Assert.Equal(0, PlayerPrefs.GetInt("AdsCounter"));
        // After a showing the manager reports ready again, so another interstitial has been
        // loaded.
        Assert.True(ads.interstitialIsReady());

        ads.ShowBanner(AdPosition.Bottom);
        BannerView banner = BannerView.Last;
        Assert.True(banner.Loaded && banner.Visible);
        Assert.Equal(AdPosition.Bottom, banner.Position);
        ads.HideBanner();
        // Hiding also destroys the banner, so a later ShowBanner must build a new one.
        Assert.True(!banner.Visible && banner.Destroyed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StartsCountUpToThreeThenShowAndGamesShowAtTheirThreshold()
    {
        LaunchAds();
        for (int start = 1; start <= 4; start++)
        {
            Load("Menu", () => Build.Make<ShowAdOnStart>("ShowAdOnStart"));
            // Starts 1 to 3 leave the counter at 1, 2 and 3 with no ad. The fourth start shows the
            // single ad and resets the counter to 0.
            Assert.Equal(start < 4 ? start : 0, PlayerPrefs.GetInt("AdsCounter"));
            Assert.Equal(start < 4 ? 0 : 1, InterstitialAd.Shown.Count);
        }

        // first days: no "AdStartingDay" yet, it is stored now
        ShowAdAfterGame after = Build.Make<ShowAdAfterGame>("ShowAdAfterGame");
        Engine.Step();
        // Two runs of 20 show that the game count restarts after each ad instead of carrying over.
        Assert.Equal(20, GamesUntilAd(after));
        Assert.Equal(20, GamesUntilAd(after));
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("AdStartingDay"));

        Object.Destroy(after.gameObject);
        Engine.Step();
        int today = DateTime.Now.Day;
        // The stored day moves ten away: down when today is past 15, up otherwise. This keeps it a
        // valid day of the month but different from today; day 20 stores 10, day 5 stores 15. With
        // a different starting day, the threshold drops from 20 games to 14.
        PlayerPrefs.SetInt("AdStartingDay", today > 15 ? today - 10 : today + 10);
        after = Build.Make<ShowAdAfterGame>("ShowAdAfterGame");
        Engine.Step();
        Assert.Equal(14, GamesUntilAd(after));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithAdsRemovedNothingLoadsCountsOrShowsUntilRestoredWithUnityAdsAsFallback()
    {
        LaunchAds();
        RemoveAdsScript remove = Build.Make<RemoveAdsScript>("RemoveAdsButton", r => r.gameObject.AddComponent<DisableButtonIfAdsDisabled>());
        Engine.Step();
        remove.RemoveAdsNow();
        // The second of running lets the button's DisableButtonIfAdsDisabled see ads disabled and
        // hide its object.
        Engine.RunSeconds(1);
        Assert.False(remove.gameObject.activeSelf);

        // Relaunching after removal checks that the choice persists through PlayerPrefs, not
        // through the old manager.
        AdmobAdManager ads = LaunchAds();
        ShowAdAfterGame after = Build.Make<ShowAdAfterGame>("ShowAdAfterGame");
        Build.Make<ShowAdOnStart>("ShowAdOnStart");
        Button button = ShowAdButton();
        // Unity Ads is made ready here, so the empty Advertisement.Shown below proves that removal
        // also blocks the fallback.
        Advertisement.MakeReady("video");
        Assert.False(ads.interstitialIsReady() || button.interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("AdsCounter"));
        // 0 means fifty games went by with no interstitial.
        Assert.Equal(0, GamesUntilAd(after));
        ads.ShowInterstitial();
        ads.ShowBanner(AdPosition.Top);
        Assert.Empty(InterstitialAd.Shown);
        Assert.Empty(Advertisement.Shown);
        Assert.DoesNotContain(BannerView.All, b => b.Loaded || b.Visible);

        // restored: none is loaded yet, so Unity Ads stands in, and a new one loads
        Build.Make<RestoreAds>("RestoreAdsButton").RestoreAdsNow();
        // Right after restoring, no interstitial is loaded yet, so this showing falls back to the
        // ready Unity Ads video. The step after it lets a new interstitial load, which makes the
        // button interactable.
        ads.ShowInterstitial();
        Assert.Equal("video", Assert.Single(Advertisement.Shown));
        Assert.Empty(InterstitialAd.Shown);
        Engine.Step();
        Assert.True(button.interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnalyticsSendGameStartedGameEndedAndFeedback()
    {
        Build.Make<PlayerCountManager>("PlayerCountManager", p => { p.playerCount = 2; p.minPlayersBotFillCount = 5; });
        AudioMixer mixer = new AudioMixer();
        mixer.SetFloat("MusicVolume", -10);
        mixer.SetFloat("EffectsVolume", -20);
        Build.Make<AnalyticsGameStart>("AnalyticsGameStart", a => a.myMixer = mixer);
        AnalyticsGameDuration duration = Build.Make<AnalyticsGameDuration>("AnalyticsGameDuration");
        Engine.Step();
        var started = Assert.Single(Analytics.Events);
        Assert.Equal("GameStarted", started.Name);
        // Values are compared in the order of the key list, so each expected value lines up with
        // the key at the same position. PlayerCount is the 2 set above, BotCount is the fill count
        // 5, and the volumes are the mixer floats.
        Assert.Equal(new object[] { "Main", 2, true, 5, -10f, -20f }, new[] { "LevelName", "PlayerCount", "BotsAllowed", "BotCount", "MusicVolume", "SoundVolume" }.Select(k => started.Data[k]));

        DateTime before = DateTime.Now;
        duration.StartTime();
        // Sleeping one real second gives a duration of at least 1. The upper bound is the whole
        // seconds measured around the call, so slow runs still pass.
        Thread.Sleep(1000);
        duration.EndTime();
        var ended = Analytics.Events[1];
        Assert.Equal("GameEnded", ended.Name);
        Assert.InRange((int)ended.Data["GameDuration"], 1, (int)(DateTime.Now - before).TotalSeconds);

        TextMeshProUGUI text = Build.Make<TextMeshProUGUI>("FeedbackText");
        text.text = "More maps please";
        Build.Make<AnalyticsSendFeedback>("Feedback", f => f.feedbackTextMesh = text).SendAnalyticsFeedback();
        Assert.Equal(("Feedback", "More maps please"), (Analytics.Events[2].Name, Analytics.Events[2].Data["FeedbackText"]));
    }

    [Fact]
    public void EmptyFeedbackSendsNoEvent()
    {
        TextMeshProUGUI text = Build.Make<TextMeshProUGUI>("FeedbackText");
        Build.Make<AnalyticsSendFeedback>("Feedback", f => f.feedbackTextMesh = text).SendAnalyticsFeedback();
        // An empty text field sends nothing, not an event with empty text.
        Assert.Empty(Analytics.Events);
    }

    [Fact]
    public void TheStorePageMarksTheAppRatedAndLinksOpen()
    {
        // The identifier becomes the id in the store link checked at the end.
        Application.identifier = "com.example.catch";
        LaunchMenu();
        ShowStoreWebsite store = Build.Make<ShowStoreWebsite>("RateButton");
        Engine.Step();
        store.ShowWebsite();
        // Launches 2 to 12 pass both the fourth and the tenth launch, when the panel would
        // otherwise open. The counter stays at 1 once the store page has been shown.
        for (int launch = 2; launch <= 12; launch++) Assert.False(LaunchMenu());
        Assert.Equal(1, PlayerPrefs.GetInt("AppRateCounter"));

        Build.Make<OpenInternetURL>("Link").ShowWebsite("https://example.com/privacy");
        Build.Make<SendMeEmail>("Mail").SendMail();
        Assert.Equal(new[] {
            "https://play.google.com/store/apps/details?id=com.example.catch",
            "https://example.com/privacy",
            "mailto:support@samplegames.example?subject=Online%20Mode%20Feedback&body=Hello%20Sample%20Games." }, Application.OpenedURLs);
    }

    [Fact]
    public void TheRatePanelOpensOnTheFourthLaunchAfterLaterOnTheTenthAndNeverOnceRated()
    {
        // In the first round the panel opens only on launch 4. After a reset the count restarts
        // and the panel opens only on launch 10. Once the app is marked rated, no launch opens it.
        for (int launch = 1; launch <= 4; launch++) Assert.Equal(launch == 4, LaunchMenu());
        rate.ResetAppRateCounter();
        for (int launch = 1; launch <= 10; launch++) Assert.Equal(launch == 10, LaunchMenu());
        rate.SetAppWasRatedTrue();
        Assert.False(LaunchMenu());
    }
}
