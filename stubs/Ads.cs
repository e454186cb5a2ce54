// Plain stand-ins for the ad services: AdMob (GoogleMobileAds.Api) and Unity Ads
// (UnityEngine.Advertisements). Every load fills and every ad plays to its end, unless a test or a
// run sets MobileAds.NoFill or Advertisement.Result.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // When set, every ad request comes back empty.
        public static bool NoFill;
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
        public void Hide() { }
    }

    public class InterstitialAd
    {
        private bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = !MobileAds.NoFill;
        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("AdMob interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        private bool loaded;
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public void LoadAd(AdRequest request, string adUnitId) => loaded = !MobileAds.NoFill;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("AdMob rewarded video watched");
            // Both events fire at once inside Show, rewarded first, unlike the real SDK, which
            // raises them later, after the ad is watched and closed.
            OnAdRewarded?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // How every ad ends; null when none is ready.
        public static ShowResult? Result = ShowResult.Finished;
        private static bool initialized;

        public static void Initialize(string gameId) => initialized = true;
        public static bool IsReady() => initialized && Result != null;
        public static bool IsReady(string placementId) => IsReady();
        public static void Show() => Show("video", null);

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady()) return;
            Debug.Log("Unity Ads " + placementId + ": " + Result);
            // The callback runs before Show returns here; in Unity Ads it comes after the ad ends.
            options?.resultCallback?.Invoke(Result.Value);
        }
    }
}
