// Stand-in for Unity Ads (UnityEngine.Advertisements) and Google Mobile Ads (GoogleMobileAds.Api): no network, loads and shows are recorded; not the real SDKs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static readonly HashSet<string> ready = new HashSet<string>();
        public static readonly List<string> Shown = new List<string>();

        // Host side: an ad for this placement has arrived.
        public static void MakeReady(string placementId) => ready.Add(placementId);
        public static bool IsReady(string placementId) => ready.Contains(placementId);

        public static void Show(string placementId)
        {
            if (!ready.Remove(placementId)) { Console.WriteLine("[Unity Ads] not ready: " + placementId); return; }
            Shown.Add(placementId);
            Console.WriteLine("[Unity Ads] shown: " + placementId);
        }

        internal static void ResetState() { ready.Clear(); Shown.Clear(); }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize Banner = new AdSize(320, 50);
    }

    public class AdRequest
    {
        public List<string> Keywords { get; } = new List<string>();
        public bool? TagForChildDirectedTreatment { get; private set; }

        public class Builder
        {
            readonly List<string> keywords = new List<string>();
            bool? childDirected;
            public Builder TagForChildDirectedTreatment(bool value) { childDirected = value; return this; }
            public Builder AddKeyword(string keyword) { keywords.Add(keyword); return this; }
            public AdRequest Build()
            {
                var r = new AdRequest { TagForChildDirectedTreatment = childDirected };
                r.Keywords.AddRange(keywords);
                return r;
            }
        }
    }

    public class InterstitialAd
    {
        public static readonly List<InterstitialAd> Shown = new List<InterstitialAd>();
        public string AdUnitId { get; }
        public AdRequest LastRequest { get; private set; }
        bool loaded;

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
        /// <summary>
        /// Marks the ad loaded at once with no request sent, whereas the Google Mobile Ads
        /// interstitial loads over the network and may fail.
        /// </summary>
        public void LoadAd(AdRequest request) { LastRequest = request; loaded = true; }
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Shown.Add(this);
            Console.WriteLine("[AdMob] interstitial shown: " + AdUnitId);
        }

        internal static void ResetState() => Shown.Clear();
    }

    public class BannerView
    {
        public static readonly List<BannerView> All = new List<BannerView>();
        public static BannerView Last => All.Count > 0 ? All[All.Count - 1] : null;
        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; }
        public AdRequest LastRequest { get; private set; }
        public bool Loaded { get; private set; }
        public bool Visible { get; private set; }
        public bool Destroyed { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            AdUnitId = adUnitId; Size = size; Position = position;
            All.Add(this);
        }

        /// <summary>
        /// Loads at once and always succeeds unless destroyed, whereas the real banner loads over
        /// the network.
        /// </summary>
        public void LoadAd(AdRequest request) { if (!Destroyed) { LastRequest = request; Loaded = true; } }
        public void Show() { if (!Destroyed) Visible = true; }
        public void Hide() => Visible = false;
        public void Destroy() { Destroyed = true; Visible = false; Loaded = false; }

        internal static void ResetState() => All.Clear();
    }
}
