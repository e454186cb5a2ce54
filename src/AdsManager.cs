/*
 * Wraps two ad services behind a singleton. The mobile ads SDK's interstitial and reward-based
 * video are tried first, and Unity Ads is the fallback when no SDK ad is loaded. Start initializes
 * both services, hooks the reward and close events, and preloads one interstitial and one rewarded
 * video. Each close or reward then starts the next load.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

[DisallowMultipleComponent]
[AddComponentMenu("")]
public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The show methods need Start to have run first, since they use the video object
    /// and event hooks it sets up.
    /// </summary>
    public static AdsManager Instance;

    private InterstitialAd interstitial;

    private RewardBasedVideoAd RewardBasedVideo;

    private RewardBasedVideoAd ShowPointVideo;

    private BannerView bannerView;

    /// <summary>
    /// Holds the type from the latest ShowRewardAds call, and both reward paths read it when they
    /// post. A second call made before the reward arrives replaces the first type.
    /// </summary>
    private string VideoType;

    private string AppId = "YOUR_ADMOB_APP_ID";

    private string InterId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    private string RewardId = "YOUR_ADMOB_REWARDED_UNIT_ID";

    private string BannerId = "YOUR_ADMOB_BANNER_UNIT_ID";

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        MobileAds.Initialize(AppId);
        RewardBasedVideo = RewardBasedVideoAd.Instance;
        RewardBasedVideo.OnAdRewarded += OnRewardAdsClosed;
        RewardBasedVideo.OnAdClosed += ReLoad;
        RequestInterstitialAds();
        RequestRewardAds();
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

    }

    void RequestBannerAds()
    {
        bannerView = new BannerView(BannerId, AdSize.Banner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    void HideBannerAds()
    {
        bannerView.Hide();
    }

    void RequestInterstitialAds()
    {
        // Once the NoAds key exists in PlayerPrefs, no new interstitial is created or loaded.
        if (PlayerPrefs.HasKey("NoAds"))
            return;
        // A new interstitial is created for each request, and one is requested again every time
        // the previous one closes and is destroyed.
        interstitial = new InterstitialAd(InterId);
        interstitial.OnAdClosed += OnInterstitialClosed;
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    void RequestRewardAds()
    {
        AdRequest request = new AdRequest.Builder().Build();
        RewardBasedVideo.LoadAd(request, RewardId);
    }

    void ReLoad(System.Object sender, EventArgs args)
    {
        // Runs whenever the rewarded video closes, whether or not it rewarded, and requests a new
        // one only if none is loaded.
        if (!RewardBasedVideo.IsLoaded())
        {
            RequestRewardAds();
        }
    }

    /// <summary>
    /// 播放插屏广告
    /// </summary>
    public void ShowInterstitialAds()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // With no loaded interstitial, Unity Ads' default placement is shown if it is ready;
            // otherwise nothing is shown.
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }

    /// <summary>
    /// 播放奖励广告
    /// </summary>
    public void ShowRewardAds(string videoType)
    {
        VideoType = videoType;
        if (RewardBasedVideo.IsLoaded())
        {
            RewardBasedVideo.Show();
        }
        else
        {
            // With no SDK video ready, a load is started for next time and Unity Ads'
            // rewardedVideo placement is tried now. If that isn't ready either, nothing is shown
            // and no event is posted.
            RequestRewardAds();
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowRewardResult;
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Advertisement.Show("rewardedVideo", options);
            }
        }
    }

    private void OnInterstitialClosed(object sender, EventArgs args)
    {
        interstitial.Destroy();
        RequestInterstitialAds();
    }

    /// <summary>
    /// Subscribed to OnAdRewarded in Start, so it runs when the SDK grants the reward, not when the
    /// ad closes. It posts WATCHADS_END with the stored type, then requests the next video.
    /// </summary>
    private void OnRewardAdsClosed(object sender, EventArgs args)
    {
        ZendaRa.Singleton<ZendaRa.XJEventManager>.Instance.PostNotification(ZendaRa.XJEventType.WATCHADS_END, this, new AdsTypeEventArgs(VideoType));
        RequestRewardAds();

    }

    private void HandleShowRewardResult(ShowResult result)
    {
        // Only a finished Unity Ads video posts WATCHADS_END; skipped and failed results only log.
        if (result == ShowResult.Finished)
        {
            ZendaRa.Singleton<ZendaRa.XJEventManager>.Instance.PostNotification(ZendaRa.XJEventType.WATCHADS_END, this, new AdsTypeEventArgs(VideoType));
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }

}
public class AdsTypeEventArgs : EventArgs
{
    public string AdType;

    public AdsTypeEventArgs(string adType)
    {
        AdType = adType;
    }

    public AdsTypeEventArgs()
    {

    }
}
