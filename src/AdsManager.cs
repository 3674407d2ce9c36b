/*
 * Shows and pre-loads ads from AdMob (banner and interstitial), Unity Ads (video) and Chartboost
 * (interstitial, rewarded video, more-apps) through a single instance that survives scene loads.
 * Start copies the active IDs, creates and loads the AdMob ads unless the "noads" preference is
 * set, initialises Unity Ads and Chartboost, and queues a forced Chartboost cross-promo shortly
 * after. Each show method tries one network and falls back to another when nothing is cached, then
 * requests a fresh cache for the next call. Rewarded completions from either video network end in
 * VideoWatchedCompletely, which passes the inspector-set reward to OnRewardedVideoCompleted.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Prime31;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; Instance returns null until then.
    /// </summary>
    static AdsManager _instance;
    public static AdsManager Instance
    {
        get { return _instance; }
    }

    [Header("Rewarded Video Reward Amount")]
    [SerializeField]
    int videoReward;

    /// <summary>
    /// Listeners always receive videoReward, never the amount a network reports.
    /// </summary>
    public System.Action<int> OnRewardedVideoCompleted;

    [Header("Android Ad Settings")]
    [SerializeField]
    string admobBannerAndroid = string.Empty;

    [SerializeField]
    string admobInterstitialAndroid = string.Empty;

    [SerializeField]
    string unityAdsAndroid = "YOUR_UNITY_ADS_ANDROID_GAME_ID";

    [SerializeField]
    string chartboostAppIdAndroid = string.Empty;

    [SerializeField]
    string chartboostSignatureAndroid = string.Empty;

    [Header("iOS Ad Settings")]
    [SerializeField]
    string admobBannerIOS = string.Empty;

    [SerializeField]
    string admobInterstitialIOS = string.Empty;

    [SerializeField]
    string unityAdsIOS = "YOUR_UNITY_ADS_IOS_GAME_ID";

    [SerializeField]
    string chartboostAppIdIOS = string.Empty;

    [SerializeField]
    string chartboostSignatureIOS = string.Empty;

    [Header("Unity Ad Settings")]
    [SerializeField]
    string rewardedVideoZoneID = "rewardedVideoZone";

    /// <summary>
    /// Working IDs used by every ad call; empty until InitializeIDs copies the Android fields into
    /// them.
    /// </summary>
    string admobBannerID = string.Empty;
    string admobInterstitialID = string.Empty;
    string unityAdsID = string.Empty;
    string chartboostAppID = string.Empty;
    string chartboostSignature = string.Empty;

    BannerView bannerView;
    InterstitialAd interstitial;

    /// <summary>
    /// A second AdsManager, such as one in a reloaded scene, destroys itself, so the first one
    /// keeps its loaded ads and event subscriptions.
    /// </summary>
    void Awake()
    {
        if(_instance == null) 
        { 
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // Must run before any ad object below is built, or the banner, interstitial and Unity Ads
        // would get empty IDs.
        InitializeIDs();

        if (PlayerPrefs.GetInt("noads", 0) == 0)
        {
            CacheCrossPromoInterstitial();
        }


        if (PlayerPrefs.GetInt("noads", 0) == 0)
        {
            bannerView = new BannerView(admobBannerID, AdSize.SmartBanner, AdPosition.Top);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);

            interstitial = new InterstitialAd(admobInterstitialID);
            AdRequest request2 = new AdRequest.Builder().Build();
            interstitial.LoadAd(request2);
        }
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(unityAdsID);
        }
        // Runs whatever "noads" holds; the cache calls after it return early themselves when
        // "noads" is 1.
        Chartboost.init(chartboostAppID, chartboostSignature, chartboostAppID, chartboostSignature, true);
        CacheInterstitialAds();
		CacheCBCrossPromo ();

        // Invoked by method name after 0.15 seconds, so renaming ShowCross silently breaks this.
        Invoke("ShowCross", 0.15f);
    }

    void ShowCross ()
    {
        Debug.Log("forced cross");
		// Passing true shows "CrossPromo" even when nothing is cached, though "noads" still blocks
		// it.
		ShowCBCrossPromo(true);
    }

    /// <summary>
    /// Subscribed here and removed in OnDisable, so a disabled or destroyed instance no longer
    /// grants rewards.
    /// </summary>
    void OnEnable()
    {
        Chartboost.didCompleteRewardedVideoEvent += OnChartboostRewardedVideoCompleted;
    }

    void OnDisable()
    {
        Chartboost.didCompleteRewardedVideoEvent -= OnChartboostRewardedVideoCompleted;
    }

    //banner

    public void ShowBanner()
    {
        if (bannerView != null)
            bannerView.Show ();
    }

    public void HideBanner()
    {
        if (bannerView != null)
            bannerView.Hide ();
    }

    public void DestoryBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide ();
            bannerView.Destroy ();
        }
    }

    //Interstitial
    public void CacheInterstitialAds()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        // A loaded, unshown interstitial is kept; any other is destroyed before a new one loads.
        if (interstitial == null || !interstitial.IsLoaded())
        {
            if (interstitial != null)
                interstitial.Destroy();
            interstitial = new InterstitialAd(admobInterstitialID);
            AdRequest request2 = new AdRequest.Builder().Build();
            interstitial.LoadAd(request2);
        }
        Chartboost.cacheInterstitial("None");
    }

    /// <summary>
    /// Order of attempts: Chartboost "None", then the loaded AdMob interstitial, then Chartboost
    /// "CrossPromo". At most one ad is shown, and both caches are refilled afterward.
    /// </summary>
    public void ShowInterstitialAds()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        if (Chartboost.hasCachedInterstitial("None"))
        {
            Chartboost.showInterstitial("None");
        }
        else
        {
            if (interstitial != null)
            {
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                }
                else
                {
                    if (Chartboost.hasCachedInterstitial("CrossPromo"))
                        Chartboost.showInterstitial("CrossPromo");

                }
            }
            else
            {
                if (Chartboost.hasCachedInterstitial("CrossPromo"))
                    Chartboost.showInterstitial("CrossPromo");
            }
        }
		CacheCBCrossPromo ();
        CacheInterstitialAds();
    }

    public void ShowInterstitial()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        // The integer Range excludes its upper bound, so rand is 0, 1 or 2 with equal odds: 0
        // gives a static interstitial, 2 gives a video, and 1 gives the cross-promo.
        int rand = UnityEngine.Random.Range(0, 3);
        if (rand == 0)
        {
            ShowInterstitialAds();
        }
        else if (rand == 2)
        {
			ShowVideoInterstitialAds ();
        }
        else
        {
            // CB CrossPromo
            ShowCBCrossPromo();
        }
        CacheInterstitialAds();
    }

    /// <summary>
    /// Returns true only when an ad is actually shown; on false it starts a cache request, so a
    /// later call may succeed.
    /// </summary>
    public bool ShowMoreGames()
    {
        if (Chartboost.hasCachedMoreApps("None"))
        {
            Chartboost.showMoreApps("None");
            return true;
        }
        else
        {
            Chartboost.cacheMoreApps("None");
            return false;
        }
    }

    /// <summary>
    /// Tries the Unity Ads default placement first, then Chartboost "None". If neither is ready it
    /// falls back to ShowInterstitialAds, which can still show the AdMob interstitial.
    /// </summary>
    public void ShowVideoInterstitialAds()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        bool isAdShown = false;
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
            isAdShown = true;
        }
        else if (Chartboost.hasCachedInterstitial("None"))
        {
            Chartboost.showInterstitial("None");
            isAdShown = true;
        }
        Chartboost.cacheInterstitial("None");
        if (!isAdShown)
        {
            ShowInterstitialAds();
        }
    }

    /// <summary>
    /// A true result only means a video was started; the reward arrives later through a callback.
    /// Unlike the interstitial methods, this one ignores "noads".
    /// </summary>
    public bool ShowRewardedVideoAds()
    {
        bool isAdShown = false;
        if (Advertisement.IsReady())
        {
            // The result comes back asynchronously to OnUnityRewardedVideoShown, which decides
            // whether to grant the reward.
            ShowOptions options = new ShowOptions { resultCallback = OnUnityRewardedVideoShown };
            Advertisement.Show(rewardedVideoZoneID, options);
            isAdShown = true;
        }
        else if (Chartboost.hasCachedRewardedVideo("None"))
        {
            Chartboost.showRewardedVideo("None");
            isAdShown = true;
        }
        Chartboost.cacheRewardedVideo("None");
        return isAdShown;
    }

    public void CacheCBCrossPromo()
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        Chartboost.cacheInterstitial("CrossPromo");
    }

    /// <summary>
    /// With isForced false and no cached cross-promo, this falls through to the full
    /// ShowInterstitialAds chain.
    /// </summary>
    public void ShowCBCrossPromo(bool isForced = false)
    {
        if (PlayerPrefs.GetInt("noads", 0) == 1) { return; }
        if (Chartboost.hasCachedInterstitial("CrossPromo") || isForced)
        {
            Chartboost.showInterstitial("CrossPromo");
        }
        else
        {
            ShowInterstitialAds();
        }
        CacheCBCrossPromo();
    }

    public void CacheCrossPromoInterstitial()
    {
    }

    public void ShowCrossPromoInterstitial()
    {
    }

    /// <summary>
    /// The null check lets this run safely when nothing has subscribed.
    /// </summary>
    void VideoWatchedCompletely(int reward)
    {
        if (OnRewardedVideoCompleted != null)
        {
            OnRewardedVideoCompleted(reward);
        }
    }

    /// <summary>
    /// The network's reward argument is ignored and the inspector value is passed on.
    /// Time.timeScale is reset to 1 here.
    /// </summary>
    void OnChartboostRewardedVideoCompleted(int reward)
    {
        VideoWatchedCompletely(videoReward);
        Time.timeScale = 1f;
    }
    void OnChartboostRewardedVideoFinished(string arg1, string arg2)
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Only Finished grants the reward. Skipped and Failed just log, and time scale is restored in
    /// every case.
    /// </summary>
    void OnUnityRewardedVideoShown(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                VideoWatchedCompletely(videoReward);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Copies only the Android settings, whatever the platform.
    /// </summary>
    void InitializeIDs()
    {
        admobBannerID = admobBannerAndroid;
        admobInterstitialID = admobInterstitialAndroid;
        unityAdsID = unityAdsAndroid;
        chartboostAppID = chartboostAppIdAndroid;
        chartboostSignature = chartboostSignatureAndroid;
    }
}
