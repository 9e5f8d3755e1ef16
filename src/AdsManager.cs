/*
 * Shows banner, interstitial and rewarded video ads through AdMob and Chartboost, and records
 * whether the player has paid to remove ads. Awake restores the removed-ad flag, initializes
 * Chartboost and hooks its callbacks. Start then waits for GetAdsRatios to pick a video platform
 * and an interstitial platform at random from server-weighted ratios, and only after that caches
 * or requests ads. Most state is static, and the static entry points read inspector settings
 * through _instance, so Awake must run before any of them is called. Every show or request passes
 * the _canShowAd gate or one of its per-type variants, and RemoveAds closes that gate and persists
 * the choice.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;
using GoogleMobileAds.Api;
using UnityStandardAssets.Network;

public class AdsManager : MonoBehaviour
{
    #region Attributes
    /// <summary>
    /// Save key for the removed-ad purchase; Awake reads it back and RemoveAds writes it.
    /// </summary>
    private const string GAMESAVE_REMOVED_AD = "removedAd";
    private const string STORE_STUDIO_URL = "https://play.google.com/store/apps/developer?id=Example+Game+Studio";

    /// <summary>
    /// Set in Awake; the static methods read the serialized settings through it.
    /// </summary>
    private static AdsManager _instance;

    private static InterstitialAd _interstitialAd;
    private static BannerView _bannerView;
    /// <summary>
    /// Tracks banner visibility so ToggleBannerAd ignores a repeated show or a repeated hide.
    /// </summary>
    private static bool _isBannerAdShown;

    /// <summary>
    /// Time.time of the last interstitial show attempt; 0 means none yet, which skips the gap
    /// check.
    /// </summary>
    private static float _lastInterstitialAdShownTime;

    /// <summary>
    /// Set by the Chartboost completed callback and cleared by the finished callback, which uses it
    /// to tell a fully watched video from one that was closed early.
    /// </summary>
    private static bool _isRewardedVideoComplete;

    [SerializeField]
    private bool _isEnabled = true, _isBannerAdEnabled;
    [SerializeField]
    private AdPosition _bannerAdPosition = AdPosition.Bottom;
    [SerializeField]
    private bool _isInterstitialAdEnabled = true;
    [SerializeField]
    private bool _isVideoAdEnabled = true;
    [SerializeField]
    private bool _debugMode;

    private static Dictionary<string, int> 
        vo;
    /// <summary>
    /// These defaults stay in effect when GetAdsRatios gets a network error or a response that
    /// doesn't validate.
    /// </summary>
    private static VideoAdPlatform _curVideoAdPlatform = VideoAdPlatform.Chartboost;
    private static InterstitialAdPlatform _curInterstitialAdPlatform = InterstitialAdPlatform.Admob;

    /// <summary>
    /// Seconds ShowInterstitialAdCoroutine waits before it actually shows the interstitial.
    /// </summary>
    [SerializeField]
    private float
        interstitialAdDelay = 1;

    /// <summary>
    /// Minimum number of seconds between two interstitial show attempts.
    /// </summary>
    [SerializeField]
    private int
        interstitialAdDurationGap = 45;

    [SerializeField]
    private string
        unityAdZoneId = "rewardedVideo";

    [SerializeField]
    private bool
        _unityAdTestMode;

    [SerializeField]
    private string
        admobBannerAdIdIOS = "YOUR_ADMOB_BANNER_AD_ID_IOS",
        admobInterstitialAdIdIOS = "YOUR_ADMOB_INTERSTITIAL_AD_ID_IOS",
        chartboostAppIdIOS = "YOUR_CHARTBOOST_APP_ID_IOS",
        chartboostAppSignatureIOS = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS",
        unityAdsIdIOS = "YOUR_UNITY_ADS_ID_IOS";

    [SerializeField]
    private string
        admobBannerAdIdAndroid = "YOUR_ADMOB_BANNER_AD_ID_ANDROID",
        admobInterstitialAdIdAndroid = "YOUR_ADMOB_INTERSTITIAL_AD_ID_ANDROID",
        chartboostAppIdAndroid = "YOUR_CHARTBOOST_APP_ID_ANDROID",
        chartboostAppSignatureAndroid = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID",
        unityAdsIdAndroid = "YOUR_UNITY_ADS_ID_ANDROID";
    #endregion

    #region Event
    public static event Action
        removedAdEvent,
        didCompleteRewardedVideoEvent,
        didCancelRewardedVideoEvent;
    #endregion

    #region Properties
    public static bool removedAd { get; private set; }
    /// <summary>
    /// Set when any interstitial is started; nothing here clears it again.
    /// </summary>
    public static bool isFirstInterstitialAdShown { get; private set; }

    /// <summary>
    /// True while an interstitial is up; the AdMob closed handler and the Chartboost finished
    /// handler clear it.
    /// </summary>
    public static bool isInterstitialAdOn { get; private set; }

    private bool _canShowAd
    {
        get
        {
            // Master gate for every ad type: ads enabled in the inspector, not removed, and
            // FlyerManager.numOwned at least 10.
            return _isEnabled && !removedAd && FlyerManager.numOwned >= 10;
        }
    }

    private bool _canShowBannerAd
    {
        get
        {
            return _canShowAd && _isBannerAdEnabled;
        }
    }

    private bool _canShowInterstitialAd
    {
        get
        {
            return _canShowAd && _isInterstitialAdEnabled;
        }
    }

    private bool _canShowVideoAd
    {
        get
        {
            return _canShowAd && _isVideoAdEnabled;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Unity3D:Awake
    /// </summary>
    private void Awake()
    {
        _instance = this;

        // Read before Chartboost init so that a player who removed ads skips it; the callbacks
        // below are hooked either way.
        removedAd = GameSaveManager.GetBool(GAMESAVE_REMOVED_AD, false, true);
        if (!removedAd)
        {
            Chartboost.init(chartboostAppIdAndroid, chartboostAppSignatureAndroid,
                chartboostAppIdIOS, chartboostAppSignatureIOS, true);
        }

        // Listen to all impression-related events
        Chartboost.didFinishInterstitialEvent += OnChartboostInterstitialCompleted;
        Chartboost.didFailToLoadRewardedVideoEvent += OnChartboostRewardedVideoFailed;
        Chartboost.didFinishRewardedVideoEvent += OnCharboostRewardedVideoFinished;
        Chartboost.didCompleteRewardedVideoEvent += OnChartboostVideoAdsCompleted;
    }

    /// <summary>
    /// Unity3D:Start
    /// </summary>
    private IEnumerator Start()
    {
        // Waits for the ratio request so the chosen platforms are set before anything is cached or
        // requested.
        yield return StartCoroutine(GetAdsRatios());
        InitRewardedVideoAds();

        // More-apps content is cached whatever _canShowAd says, so ShowMoreGames can use it.
        Chartboost.cacheMoreApps("None");

        if (_canShowInterstitialAd) RequestInterstitialAd();
    }

    #region Ratios

    /// <summary>
    /// Send HTTP request to the server.
    /// </summary>
    /// <returns>The adratios.</returns>
    private IEnumerator GetAdsRatios()
    {
        const string phpName = "getadratios";
        // The timestamp query makes each request URL differ, to the second, from the one before.
        string getURL = ServerSettings.DOMAIN + phpName + "?t=" + DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss");

        if (_debugMode)
            Debug.Log("AdsManager:GetAdsRatios - getting " + getURL);

        WWW adRatiosGet = new WWW(getURL);
        yield return adRatiosGet;

        // On a network error the default platforms stay as they are.
        if (adRatiosGet.error != null)
        {
            Debug.LogWarning("AdsManager:GetAdsRatios - Error: " + adRatiosGet.error);
        }
        else
        {
            Hashtable ht = ServerHelper.GetHashtable(adRatiosGet.text);

            if (ServerHelper.ValidateReturnParam(ht, "GetAdsRatios"))
            {
                Hashtable[] adRatiosHtArray = ServerHelper.GetOrderedHashtableArray(ht);
                // Defaults for any platform the server leaves out; entries lacking either name or
                // ratio, or carrying another name, are skipped.
                int ratioAdmob = 90;
                int ratioChartboost = 9;
                int ratioUnityAds = 1;

                foreach (Hashtable adRatiosHt in adRatiosHtArray)
                {
                    if (adRatiosHt.ContainsKey("name") && adRatiosHt.ContainsKey("ratio"))
                    {
                        switch (string.Empty + adRatiosHt["name"])
                        {
                            case "admob":
                                ratioAdmob = DatabaseHelper.GetInt(string.Empty + adRatiosHt["ratio"], 0);
                                break;
                            case "chartboost":
                                ratioChartboost = DatabaseHelper.GetInt(string.Empty + adRatiosHt["ratio"], 0);
                                break;
                            case "unityads":
                                ratioUnityAds = DatabaseHelper.GetInt(string.Empty + adRatiosHt["ratio"], 0);
                                break;
                        }
                    }
                }

                #region Set Platform Chance
                // Unity Ads competes only with Chartboost for video, and Chartboost competes only
                // with AdMob for interstitials. With the defaults 90/9/1, unityAdsChance = 1/(1+9)
                // = 0.1 and chartboostChance = 9/(9+90) ≈ 0.09. So about one session in ten uses
                // Unity Ads for video, and about one in eleven uses Chartboost for interstitials.
                float unityAdsChance = (float)ratioUnityAds / (ratioUnityAds + ratioChartboost);
                _curVideoAdPlatform = UnityEngine.Random.value <= unityAdsChance ?
                    VideoAdPlatform.UnityAd : VideoAdPlatform.Chartboost;

                float chartboostChance = (float)ratioChartboost / (ratioChartboost + ratioAdmob);
                _curInterstitialAdPlatform = UnityEngine.Random.value <= chartboostChance ?
                    InterstitialAdPlatform.Chartboost : InterstitialAdPlatform.Admob;

                if (_debugMode)
                    Debug.Log(string.Format("AdsManager:GetAdsRatios - _curVideoAdPlatform={0}, _curInterstitialAdPlatform={1}",
                        _curVideoAdPlatform, _curInterstitialAdPlatform));
                #endregion
            }
        }
    }
    #endregion

    #region RewardedVideoAd
    /// <summary>
    /// Inits the rewarded video ads.
    /// </summary>
    private static void InitRewardedVideoAds()
    {
        // Only the Chartboost case caches anything; any other video platform falls through the
        // switch.
        if (!_instance._canShowVideoAd) return;

        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:InitVideoAds - _curVideoAdPlatform={0}", _curVideoAdPlatform));


        switch (_curVideoAdPlatform)
        {
            case VideoAdPlatform.Chartboost:

                Chartboost.cacheRewardedVideo("None");

                break;
        }
    }

    /// <summary>
    /// Switchs the video ad platform.
    /// </summary>
    private static void SwitchVideoAdPlatform()
    {
        // Steps to the next platform value, wraps from past 3 back to 1, then caches again for the
        // new platform.
        int index = (int)_curVideoAdPlatform + 1;
        if (index > 3) 
            index = 1;
        _curVideoAdPlatform = (VideoAdPlatform)index;

        InitRewardedVideoAds();
    }

    /// <summary>
    /// Is rewardedVideoAd of the Unity is available?
    /// </summary>
    /// <value><c>true</c> if is unity rewarded video available; otherwise, <c>false</c>.</value>
    public static bool isRewardedVideoAvailable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the rewarded video ad.
    /// </summary>
    public static void ShowRewardedVideoAd()
    {
    }

    /// <summary>
    /// Raises the chartboost reward video failed event.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="error">Error.</param>
    private static void OnChartboostRewardedVideoFailed(string location, string error)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:OnChartboostRewardedVideoFailed({0},{1})",
                location, error));

        // A failed load reaches listeners as a cancel, so they hand out no reward.
        DoVideoCancelled();
    }

    /// <summary>
    /// Raises the char boost reward video finished event.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="reason">Reason.</param>
    private static void OnCharboostRewardedVideoFinished(string location, string reason)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:OnCharBoostRewardedVideoFinished({0},{1})",
                location, reason));

        // The reward path needs Chartboost's completed callback to arrive before its finished
        // callback; if it hasn't, listeners get a cancel instead.
        if (!_isRewardedVideoComplete)
        {
            Debug.Log("AdsManager:OnCharBoostRewardedVideoFinished - Something wrong with the reward video, canceling it instead.");
            DoVideoCancelled();
        }
        // Each video's finish clears the flag, so the next video that is closed early cancels.
        _isRewardedVideoComplete = false;
    }

    /// <summary>
    /// Raises the chartboost video completed event.
    /// </summary>
    /// <param name="amount">Amount.</param>
    private static void OnChartboostVideoAdsCompleted(int amount)
    {
        if (_instance._debugMode)
            Debug.Log("AdsManager:ChartBoostReward - Video completed!");

        // Set before rewarding so that the finished callback that follows doesn't also report a
        // cancel.
        _isRewardedVideoComplete = true;
        DoVideoReward();
    }


    /// <summary>
    /// Does the video reward.
    /// </summary>
    private static void DoVideoReward()
    {
        if (didCompleteRewardedVideoEvent != null)
        {
            didCompleteRewardedVideoEvent();
        }
    }

    /// <summary>
    /// Does the video cancelled.
    /// </summary>
    private static void DoVideoCancelled()
    {
        if (didCancelRewardedVideoEvent != null)
        {
            didCancelRewardedVideoEvent();
        }
    }
    #endregion

    #region BannerAd
    /// <summary>
    /// Toggles the banner ad.
    /// </summary>
    /// <param name="isShown">If set to <c>true</c> is shown.</param>
    public static void ToggleBannerAd(bool isShown = true)
    {
        // Returns without effect when no AdsManager has run Awake.
        if (_instance == null) return;

        if (!isShown)
        {
            if (!_isBannerAdShown) return;

            if (_instance._debugMode)
                Debug.Log(string.Format("AdsManager:ToggleBannerAd({0})", isShown));

            // Hiding keeps the view, so a later show reuses it instead of loading again.
            if (_bannerView != null) _bannerView.Hide();
            _isBannerAdShown = false;
        }
        else
        {
            // Showing is refused while ads are off or the banner is already up.
            if (!_instance._canShowBannerAd || _isBannerAdShown) return;

            if (_instance._debugMode)
                Debug.Log(string.Format("AdsManager:ToggleBannerAd({0})", isShown));

            if (_bannerView == null)
            {
                // The first show creates and loads the banner with the Android AdMob id and the
                // inspector position; later shows call Show on this same view.
                _bannerView = new BannerView(_instance.admobBannerAdIdAndroid, AdSize.SmartBanner, _instance._bannerAdPosition);

                AdRequest request = new AdRequest.Builder().Build();
                _bannerView.LoadAd(request);
            }
            else _bannerView.Show();

            _isBannerAdShown = true;
        }
    }
    #endregion

    #region InterstitialAd
    private static void SwitchInterstitialAdPlatform()
    {
        // Whatever the current platform is, switching lands on AdMob and requests a fresh ad.
        _curInterstitialAdPlatform = InterstitialAdPlatform.Admob; // only admob

        RequestInterstitialAd();
    }

    /// <summary>
    /// Requests the interstitial ad.
    /// </summary>
    private static void RequestInterstitialAd()
    {
        // Returns when interstitials are disabled or ads were removed.
        if (!_instance._canShowInterstitialAd) return;

        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:RequestInterstitialAd - _curInterstitialAdPlatform={0}", _curInterstitialAdPlatform));

        switch (_curInterstitialAdPlatform)
        {
            case InterstitialAdPlatform.Admob:

                // Each request builds a new InterstitialAd, replaces the static reference with it
                // and registers the handlers on the new object.
                _interstitialAd = new InterstitialAd(_instance.admobInterstitialAdIdAndroid);

                // Register for ad events.
                _interstitialAd.OnAdOpening += HandleInterstitialAdOpened;
                _interstitialAd.OnAdClosed += HandleInterstitialAdClosed;
                _interstitialAd.OnAdLoaded += HandleInterstitialAdLoaded;
                _interstitialAd.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;

                AdRequest request = new AdRequest.Builder().Build();
                // Load the interstitial with the request.
                _interstitialAd.LoadAd(request);

                break;

            case InterstitialAdPlatform.Chartboost:

                Chartboost.cacheInterstitial("None");

                break;
        }
    }

    /// <summary>
    /// Shows the interstitial ad.
    /// </summary>
    public static void ShowInterstitialAd()
    {
        if (!_instance._canShowInterstitialAd) return;

        // Example: with a 45 s gap, an ad shown at Time.time 100 blocks further calls until 145,
        // so a call at 130 returns here.
        if (_lastInterstitialAdShownTime != 0 && Time.time - _lastInterstitialAdShownTime < _instance.interstitialAdDurationGap)
            return;

        // Stamped before readiness is checked, so an attempt that finds no ad ready still starts
        // the gap.
        _lastInterstitialAdShownTime = Time.time;

        if (_instance._debugMode)
            Debug.Log("AdsManager:ShowInterstitialAd()");

        bool admobReady = _interstitialAd != null && _interstitialAd.IsLoaded();
        bool chartboostReady = Chartboost.hasCachedInterstitial("None");

        // At least one platform must be ready, but the current platform is what decides below.
        if (!(admobReady || chartboostReady))
        {
            Debug.LogWarning("AdsManager:ShowInterstitialAd - Interstitial platforms not ready.");
            return;
        }

        bool switchAdPlatform = false;
        switch (_curInterstitialAdPlatform)
        {
            case InterstitialAdPlatform.Admob:
                // If AdMob is current and not ready, this returns without switching, even when
                // Chartboost has an ad cached.
                if (!admobReady) return;
                break;
            case InterstitialAdPlatform.Chartboost:
                // If Chartboost is current and not ready, this switches to AdMob and requests an
                // ad; nothing is shown on this call.
                if (!chartboostReady) switchAdPlatform = true;
                break;
        }

        if (switchAdPlatform)
        {
            Debug.Log(string.Format("AdsManager:ShowInterstitialAd - Current ad platform {0} not ready, switch now",
                _curInterstitialAdPlatform));

            SwitchInterstitialAdPlatform();
        }
        else
        {
            // The flags are set now, before the delayed show inside the coroutine runs.
            isInterstitialAdOn = true;
            isFirstInterstitialAdShown = true;
            _instance.StartCoroutine(_instance.ShowInterstitialAdCoroutine());
        }
    }

    /// <summary>
    /// Shows the interstitial ad coroutine.
    /// </summary>
    private IEnumerator ShowInterstitialAdCoroutine()
    {
        yield return new WaitForSeconds(interstitialAdDelay);

        switch (_curInterstitialAdPlatform)
        {
            case InterstitialAdPlatform.Admob:
                // A new AdMob ad is requested right after showing, so the next show call has one
                // loading.
                _interstitialAd.Show();
                RequestInterstitialAd();
                break;
            case InterstitialAdPlatform.Chartboost:
                Chartboost.showInterstitial("None");
                break;
        }

        // The AdMob closed handler or the Chartboost finished handler later sets State.MainMenu.
        StateManager.Set(State.InterstitialAd);

        if (_debugMode)
            Debug.Log("AdsManager:ShowInterstitialAdCoroutine - Interstitial Ad should be showing now!");
    }

    // Interstitial ad event
    /// <summary>
    /// Raises the chartboost interstitial completed event.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="reason">Reason.</param>
    private static void OnChartboostInterstitialCompleted(string location, string reason)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:OnFinishInterstitial({0},{1})",
                location, reason));

        // Ends the interstitial the same way the AdMob closed handler does.
        isInterstitialAdOn = false;
        StateManager.Set(State.MainMenu);
    }

    private static void HandleInterstitialAdLoaded(object sender, EventArgs args)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:HandleInterstitialAdLoaded({0},{1})",
                sender, args));
    }

    private static void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:HandleInterstitialAdFailedToLoad({0},{1})",
                sender, args.Message));
    }

    private static void HandleInterstitialAdOpened(object sender, EventArgs args)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:HandleInterstitialAdOpened({0},{1})",
                sender, args));

        isInterstitialAdOn = true;
    }

    private static void HandleInterstitialAdClosed(object sender, EventArgs args)
    {
        if (_instance._debugMode)
            Debug.Log(string.Format("AdsManager:HandleInterstitialAdClosed({0},{1})",
                sender, args));

        isInterstitialAdOn = false;
        StateManager.Set(State.MainMenu);
    }
    #endregion

    /// <summary>
    /// Shows the market of the developer
    /// </summary>
    public static void ShowMoreGames()
    {
        // Falls back to opening the developer's store page when no more-apps content is cached.
        if (Chartboost.hasCachedMoreApps("None")) Chartboost.showMoreApps("None");
        else Application.OpenURL(STORE_STUDIO_URL);
    }

    /// <summary>
    /// Removes the ads.
    /// </summary>
    public static void RemoveAds()
    {
        if (_instance._debugMode)
            Debug.Log("AdsManager:RemoveAds()");

        // Hiding through ToggleBannerAd clears _isBannerAdShown before the banner view is
        // destroyed.
        ToggleBannerAd(false);
        if (_interstitialAd != null) _interstitialAd.Destroy();
        if (_bannerView != null) _bannerView.Destroy();

        // Once this is set, _canShowAd is false, so later show and request calls return early.
        removedAd = true;
        
        // Persisted so the next Awake restores the flag and skips Chartboost init.
        GameSaveManager.SetBool(GAMESAVE_REMOVED_AD, true, true, SyncBehaviour.MannualSync);
    }
    #endregion
}
