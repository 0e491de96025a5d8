/*
 * Picks and drives ad-network components for the current store portal. In Awake,
 * PortalManager.MyPortal selects three inspector arrays of AdTypes, and each entry becomes a
 * component added to this GameObject in the banner, full-screen or video role; entries with no
 * case for that role are logged and dropped. Banner calls then go to every banner component, while
 * full-screen and video display go to the first component that reports itself available, in array
 * order. Video availability flows upward: TapsellVideo calls CheckAllVideoAdAvailability through
 * Instance whenever its own state flips, and that method raises OnVideoAdAvailabilityChangeEvent
 * only when the combined answer changes.
 */
using UnityEngine;
using System.Collections;

public enum AdTypes { Admob, Adad, Chartboost, Tapsell }

public class AdManager : MonoBehaviour {

    /// <summary>
    /// Ordered network lists per portal and role. Awake uses only the three arrays for the current
    /// portal, and their order sets the priority for full-screen and video display.
    /// </summary>
    public AdTypes[] AppleBannerAdTypesArr;
    public AdTypes[] AppleFullScreenAdTypesArr;
    public AdTypes[] AppleVideoAdTypesArr;
    public AdTypes[] PlayBannerAdTypesArr;
    public AdTypes[] PlayFullScreenAdTypesArr;
    public AdTypes[] PlayVideoAdTypesArr;
    public AdTypes[] BazaarBannerAdTypesArr;
    public AdTypes[] BazaarFullScreenAdTypesArr;
    public AdTypes[] BazaarVideoAdTypesArr;
    public AdTypes[] PlayBazaarBannerAdTypesArr;
    public AdTypes[] PlayBazaarFullScreenAdTypesArr;
    public AdTypes[] PlayBazaarVideoAdTypesArr;

    public string AppleAdmobBannerId;
    public string AppleAdmobFullScreenId;

    public string AndroidAdmobBannerId;
    public string AndroidAdmobFullScreenId;

    /// <summary>
    /// Passed after the Android pair to ChartboostFullScreen.Init in initFullScreenAds: Android id
    /// and signature first, then the Apple ones.
    /// </summary>
    public string AppleChartboostAppId;
    public string AppleChartboostAppSignature;

    public string AndroidChartboostAppId;
    public string AndroidChartboostAppSignature;

    public string AppleAdcolonyAppId;
    public string AppleAdcolonyZoneId;

    public string AndroidAdcolonyAppId;

    public string PlayAdcolonyZoneId;
    public string BazaarAdcolonyZoneId;
    public string PlayBazaarAdcolonyZoneId;

    public string AdplayApplicationID;
    public string AdplayDeveloperID;

    public string TapsellKey;
    public string TapsellZoneId;

    /// <summary>
    /// Read by AdadBanner.CreateBanner to place the banner at the top instead of the bottom.
    /// </summary>
    public bool BannerOnTop;

    /// <summary>
    /// Passed with TestDevices to Init of each Admob banner and full-screen component.
    /// </summary>
    public bool IsTesting;
    public string[] TestDevices;

    /// <summary>
    /// Overwritten by initBannerAds with the Adad banner component it adds; when Adad is listed
    /// more than once, the last one wins.
    /// </summary>
    public AdadBanner MyAdadBanner;

    /// <summary>
    /// Raised by CheckAllVideoAdAvailability with the new combined state, and only on a change.
    /// Because the event is static, handlers stay attached until they are removed.
    /// </summary>
    public delegate void onVideoAdAvailabilityChange(bool available);
    public static event onVideoAdAvailabilityChange OnVideoAdAvailabilityChangeEvent;

    /// <summary>
    /// TapsellVideo.Display assigns the caller's callback to this static event, which replaces any
    /// earlier handlers. The reward listener then invokes it when an ad finishes.
    /// </summary>
    public delegate void VideoAdFinishedEvent(bool adShown);
    public static event VideoAdFinishedEvent onVideoAdFinishedEvent;
#region nondisplaied variable
    BannerAdInterface[] _bannerAdsArr;
    FullScreenAdInterface[] _fullScreenAdsArr;
    VideoAdInterface[] _videoAdsArr;

    /// <summary>
    /// Last combined video availability that was reported. It starts false, so no event fires until
    /// some video ad first becomes available.
    /// </summary>
    bool _isVideoAdAvailable;
    static AdManager _reference;
    #endregion

    /// <summary>
    /// Set in Awake to the most recently woken AdManager. Nested ad classes read settings through
    /// it.
    /// </summary>
    public static AdManager Instance { get { return _reference; } }

    void Awake()
    {
        // Set before the components are added, so they can reach settings through Instance once
        // their own callbacks run.
        _reference = this;

        // Each portal picks its own three lists. The same network may appear in several roles,
        // which gives it one component per role.
        switch (PortalManager.MyPortal)
        {
            case PortalNames.Apple:
                initBannerAds(AppleBannerAdTypesArr);
                initFullScreenAds(AppleFullScreenAdTypesArr);
                initVideoAds(AppleVideoAdTypesArr);
                break;
            case PortalNames.Play:
                initBannerAds(PlayBannerAdTypesArr);
                initFullScreenAds(PlayFullScreenAdTypesArr);
                initVideoAds(PlayVideoAdTypesArr);
                break;
            case PortalNames.Bazaar:
                initBannerAds(BazaarBannerAdTypesArr);
                initFullScreenAds(BazaarFullScreenAdTypesArr);
                initVideoAds(BazaarVideoAdTypesArr);
                break;
            case PortalNames.PlayBazaar:
                initBannerAds(PlayBazaarBannerAdTypesArr);
                initFullScreenAds(PlayBazaarFullScreenAdTypesArr);
                initVideoAds(PlayBazaarVideoAdTypesArr);
                break;
        }
    }
    //types is array of types that exists and we want have access to
    void initBannerAds(AdTypes[] types)
    {
        // Slots match types by index. A type with no banner case leaves its slot null, and the
        // FindAll after the loop compacts the array; for example, {Admob, Tapsell} yields one
        // AdmobBanner.
        _bannerAdsArr = new BannerAdInterface[types.Length];
        for (int i = 0; i < _bannerAdsArr.Length; i++)
        {
            switch (types[i])
            {
                case AdTypes.Admob:
                    _bannerAdsArr[i] = gameObject.AddComponent<AdmobBanner>();
                    // Only Admob banners get Init here; Adad sets itself up on first use.
                    _bannerAdsArr[i].Init(IsTesting, TestDevices);
                    break;
                case AdTypes.Adad:
                    _bannerAdsArr[i] = gameObject.AddComponent<AdadBanner>();
                    MyAdadBanner = (AdadBanner)_bannerAdsArr[i];
                    break;
                default:
                    Debug.LogError("shouldn't select this type " + types.ToString());
                    break;
            }
        }
        _bannerAdsArr = System.Array.FindAll(_bannerAdsArr, ad => ad != null);
    }
    void initFullScreenAds(AdTypes[] types)
    {
        // Each Admob or Chartboost entry adds a separate component, so listing a type twice adds
        // two components of it.
        _fullScreenAdsArr = new FullScreenAdInterface[types.Length];
        for (int i = 0; i < _fullScreenAdsArr.Length; i++)
        {
            switch (types[i])
            {
                case AdTypes.Admob:
                    _fullScreenAdsArr[i] = gameObject.AddComponent<AdmobFullScreen>();
                    _fullScreenAdsArr[i].Init(IsTesting, TestDevices);
                    break;
                case AdTypes.Chartboost:
                    _fullScreenAdsArr[i] = gameObject.AddComponent<ChartboostFullScreen>();
                    _fullScreenAdsArr[i].Init(AndroidChartboostAppId, AndroidChartboostAppSignature, AppleChartboostAppId, AppleChartboostAppSignature);
                    break;
                default:
                    Debug.LogError("shouldn't select this type " + types.ToString());
                    break;
            }
        }
        _fullScreenAdsArr = System.Array.FindAll(_fullScreenAdsArr, ad => ad != null);
    }
    void initVideoAds(AdTypes[] types)
    {
        // Only Tapsell can fill a video slot; every other type is logged and removed. A list with
        // no Tapsell entry leaves zero video ads, so IsVideoAvailable then returns false.
        _videoAdsArr = new VideoAdInterface[types.Length];
        for (int i = 0; i < _videoAdsArr.Length; i++)
        {
            switch (types[i])
            {
                case AdTypes.Tapsell:
                    _videoAdsArr[i] = gameObject.AddComponent<TapsellVideo>();
                    // TapsellVideo does its real setup in Start, where it initialises the SDK and
                    // requests its first ad.
                    _videoAdsArr[i].Init();
                    break;
                default:
                    Debug.LogError("shouldn't select this type " + types.ToString() + " or you didn't add this type to video ads");
                    break;
            }
        }
        _videoAdsArr = System.Array.FindAll(_videoAdsArr, ad => ad != null);
    }
    /// <summary>
    /// Every banner component is asked to create its banner, so several listed networks can each
    /// show one at the same time.
    /// </summary>
    public void CreateBanner()
    {
        for (int i = 0; i < _bannerAdsArr.Length; i++)
        {
            _bannerAdsArr[i].CreateBanner();
        }
    }
    /// <summary>
    /// Applies to all banners. Adad maps true and false to enabling or disabling its banners.
    /// </summary>
    public void SetShow(bool show)
    {
        for (int i = 0; i < _bannerAdsArr.Length; i++)
        {
            _bannerAdsArr[i].SetShow(show);
        }
    }
    /// <summary>
    /// Asks each full-screen network that has nothing ready to load an ad; networks already holding
    /// one are left alone.
    /// </summary>
    public void RequestFullScreenAd()
    {
        foreach (var reference in _fullScreenAdsArr)
        {
            if (!reference.IsAvailable())
            {
                reference.Request();
            }
        }
    }
    /// <summary>
    /// True as soon as any network reports an ad. An empty list gives false.
    /// </summary>
    public bool IsFullScreenAdReady()
    {
        foreach (var reference in _fullScreenAdsArr)
        {
            if (reference.IsAvailable())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Shows an ad from the first available network in list order and stops, so at most one ad is
    /// displayed. If none is ready, nothing happens.
    /// </summary>
    public void DisplayFullScreenAd()
    {
        foreach (var reference in _fullScreenAdsArr)
        {
            if (reference.IsAvailable())
            {
                reference.Display();
                return;
            }
        }
    }



    public bool IsVideoAvailable()
    {
        foreach (var reference in _videoAdsArr)
        {
            if (reference.IsAvailable())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Hands the callback to the first available video network. With none available, this method
    /// never passes the callback on.
    /// </summary>
    public void DisplayVideoAd(bool force, VideoAdFinishedEvent _onVideoAdFinished)
    {
        foreach (var reference in _videoAdsArr)
        {
            if (reference.IsAvailable())
            {
                reference.Display(force, _onVideoAdFinished);
                return;
            }
        }
    }
    /// <summary>
    /// Recomputes the OR of all video networks and compares it with the cached value, so repeated
    /// calls with no change raise nothing. For example, a cached false plus one network turning
    /// true raises the event once, with true.
    /// </summary>
    public void CheckAllVideoAdAvailability()
    {
        bool available = false;
        foreach (var referece in _videoAdsArr)
        {
            if (referece.IsAvailable())
            {
                available = true;
                break;
            }
        }

        if (available != _isVideoAdAvailable)
        {
            _isVideoAdAvailable = available;
            if (OnVideoAdAvailabilityChangeEvent != null)
            {
                OnVideoAdAvailabilityChangeEvent(available);
            }
        }
    }

#region ad interfaces
    /// <summary>
    /// Init takes loose arguments whose meaning depends on the implementation: initFullScreenAds
    /// passes four strings to Chartboost and two values to Admob.
    /// </summary>
    public interface BannerAdInterface
    {
        void Init(params object[] args);
        void CreateBanner();
        //set to true for show, false for hide
        void SetShow(bool show);
    }
    public interface FullScreenAdInterface
    {
        void Init(params object[] args);
        void Request();
        bool IsAvailable();
        void Display();
    }
    public interface VideoAdInterface
    {
        void Init(params object[] args);
        bool IsAvailable();
        void Display(bool force, VideoAdFinishedEvent _onVideoAdFinished);
    }
    #endregion
    #region admob classes
    public class AdmobBanner : MonoBehaviour, BannerAdInterface
    {
        public void Init(params object[] args)
        {
        }
        public void CreateBanner()
        {
        }
        public void SetShow(bool show)
        {
        }
        public void Destroy()
        {
        }
    }
    public class AdmobFullScreen : MonoBehaviour, FullScreenAdInterface
    {
        public void Init(params object[] args)
        {
        }
        public void Request()
        {
            StartCoroutine(iRequest());
        }
        IEnumerator iRequest()
        {
            yield return new WaitForSeconds(0.5f);
        }
        public bool IsAvailable()
        {
            return false;
        }
        public void Display()
        {
        }
    }
    #endregion
    #region adad classes
    /// <summary>
    /// AndroidJavaProxy routes calls on the named Java interface to methods with matching names
    /// here, so these method names must match that interface.
    /// </summary>
    public class AdListener : AndroidJavaProxy
    {
        public AdListener() : base("ir.adad.client.AdListener") { }

        void onAdLoaded()
        {
            Debug.Log("Banner ad loaded");
        }
        void onAdFailedToLoad()
        {
            Debug.Log("Banner ad failed to load");
        }
        void onMessageReceive(string message)
        {
            Debug.Log("Message recived: " + message);
        }
        void onRemoveAdsRequested()
        {

            Debug.Log("Banner Ad, remove ads requested");
        }
    }
    /// <summary>
    /// Same routing as AdListener, for the interstitial interface, which adds displayed and closed
    /// callbacks.
    /// </summary>
    public class InterstitialAdListener : AndroidJavaProxy
    {
        public InterstitialAdListener() : base("ir.adad.client.InterstitialAdListener") { }

        void onAdLoaded()
        {
            Debug.Log("Interstitial ad loaded");
        }
        void onAdFailedToLoad()
        {
            Debug.Log("Interstitial ad failed to load");
        }
        void onMessageReceive(string message)
        {
            Debug.Log("Message recived: " + message);
        }
        void onRemoveAdsRequested()
        {
            Debug.Log("Interstitial ad, remove Ads requested");
        }
        void onInterstitialAdDisplayed()
        {
            Debug.Log("interstitial Ad displayed");
        }
        void onInterstitialClosed()
        {
            Debug.Log("interstitial Ad closed");
        }
    }
    public class AdadBanner : MonoBehaviour, BannerAdInterface
    {
        /// <summary>
        /// The flag belongs to each component, but the plugin object and activity are static and
        /// shared. A second AdadBanner therefore initialises again and overwrites them.
        /// </summary>
        bool adadInitialized;
        static AndroidJavaObject adadUnityObject;
        static AndroidJavaObject activity;

        public void Init(params object[] args)
        {
        }

        /// <summary>
        /// CreateBanner and the other calls may run before Start, so each path initializes on demand.
        /// </summary>
        void Start()
        {
            if (!adadInitialized)
            {
                initinalize();
            }
        }
        /// <summary>
        /// Gets Unity's current activity, then the plugin singleton, and passes the activity to the
        /// plugin's initialise call. Any other plugin call depends on these two statics being set.
        /// </summary>
        void initinalize()
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass adadUnityClass = new AndroidJavaClass("ir.adad.client.AdadUnityPlugin");
            adadUnityObject = adadUnityClass.CallStatic<AndroidJavaObject>("getInstance");
            adadUnityObject.Call("initializeAdad", activity);
            adadInitialized = true;
        }
        public void CreateBanner()
        {
            if (!adadInitialized)
            {
                initinalize();
            }
            // The arguments are the activity, the horizontal position, the vertical position taken
            // from BannerOnTop, and a listener. A new listener object is created on each call.
            adadUnityObject.Call("createBannerAds", new object[]{
                    activity,
                    "center",
                    AdManager.Instance.BannerOnTop ? "top" : "bottom"
                    ,new AdListener()
                });
        }
        public void SetShow(bool show)
        {
            if (!adadInitialized)
            {
                initinalize();
            }
            adadUnityObject.Call(show ? "enableBannerAds" : "disableBannerAds");
        }
        /// <summary>
        /// Loads an interstitial with its own listener, and ShowFullScreenAd shows it on the stored
        /// activity. These are public methods on the banner component, reachable through the
        /// MyAdadBanner field.
        /// </summary>
        public void PrepareFullScreenAd()
        {
            if (!adadInitialized)
            {
                initinalize();
            }
            adadUnityObject.Call("prepareInterstitial", new object[]{
                new InterstitialAdListener()
            });
        }
        public void ShowFullScreenAd()
        {
            if (!adadInitialized)
            {
                initinalize();
            }
            adadUnityObject.Call("showInterstitial", activity);
        }
    }
    #endregion
    #region chartboost clases
    public class ChartboostFullScreen : MonoBehaviour, FullScreenAdInterface
    {
        public void Init(params object[] args)
        {
        }
        public void Request()
        {
        }
        public bool IsAvailable()
        {
            return false;
        }
        public void Display()
        {
        }
    }
    #endregion
    #region taspell classes
    public class TapsellVideo : MonoBehaviour, VideoAdInterface
    {
        /// <summary>
        /// Changed only through setAvailblity, so that AdManager hears about every flip.
        /// </summary>
        bool isAvailable;
        string adId;

        public void Init(params object[] args)
        {
        }

        /// <summary>
        /// Initialises the SDK with the key from AdManager and registers the reward listener that
        /// forwards completion to the stored callback. It then starts the first ad request with no
        /// delay.
        /// </summary>
        void Start()
        {
            TapsellSDK.Tapsell.initialize(AdManager.Instance.TapsellKey);

            TapsellSDK.Tapsell.setRewardListener(
            delegate(TapsellSDK.TapsellAdFinishedResult _result)
                {
                    onFinished(_result.completed);
                }
            );


            StartCoroutine(iRequestAd());
        }
        /// <summary>
        /// Requests one ad for TapsellZoneId after _delay seconds. On success it stores the ad id
        /// and marks itself available. Each failure callback marks it unavailable and schedules
        /// another request after 30, 15, 30 or 5 seconds, depending on which callback fired, so
        /// requests repeat until an ad arrives.
        /// </summary>
        IEnumerator iRequestAd(float _delay = 0f)
        {
            yield return new WaitForSeconds(_delay);
            TapsellSDK.Tapsell.requestAd(AdManager.Instance.TapsellZoneId, true
               , delegate(TapsellSDK.TapsellResult _result)
               {
                   adId = _result.adId;
                   setAvailblity(true);
               }
               , delegate(string _zoneId)
               {
                   StartCoroutine(iRequestAd(30f));
                   setAvailblity(false);
               }
               , delegate(TapsellSDK.TapsellError _error)
               {
                   StartCoroutine(iRequestAd(15f));
                   setAvailblity(false);
               }
               , delegate(string _zoneId)
               {
                   StartCoroutine(iRequestAd(30f));
                   setAvailblity(false);
               }
              , delegate(TapsellSDK.TapsellResult _result)
              {
                  StartCoroutine(iRequestAd(5f));
                  setAvailblity(false);
              });

        }
        /// <summary>
        /// Only real transitions, true to false or false to true, call onAvailabilityChange;
        /// setting the current value again does nothing. For example, a ready ad shown by Display
        /// sends one notification, while a failure when already false sends none.
        /// </summary>
        void setAvailblity(bool _available)
        {
            if (isAvailable && !_available)
            {
                isAvailable = false;
                onAvailabilityChange();
            }
            else if (!isAvailable)
            {
                if (_available)
                {
                    isAvailable = true;
                    onAvailabilityChange();

                }
            }
        }
        public bool IsAvailable()
        {
            return isAvailable;
        }
        /// <summary>
        /// When no ad is loaded, the callback is not stored and nothing is shown, but the state is
        /// still set to false and a new request starts. When force is true, the back button and the
        /// dialog are turned off.
        /// </summary>
        public void Display(bool force, VideoAdFinishedEvent _onVideoAdFinished)
        {
            if (isAvailable)
            {
                onVideoAdFinishedEvent = _onVideoAdFinished;
                TapsellSDK.TapsellShowOptions tapsellOptions = new TapsellSDK.TapsellShowOptions();
                tapsellOptions.backDisabled = force;
                tapsellOptions.immersiveMode = true;
                tapsellOptions.rotationMode = TapsellSDK.TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
                tapsellOptions.showDialog = !force;
                TapsellSDK.Tapsell.showAd(adId, tapsellOptions);
            }
            setAvailblity(false);
            StartCoroutine(iRequestAd());
        }
        /// <summary>
        /// Runs from the reward listener registered in Start and invokes whatever callback the last
        /// successful Display stored.
        /// </summary>
        void onFinished(bool _adShown)
        {
            onVideoAdFinishedEvent(_adShown);
        }
        void onAvailabilityChange()
        {
            AdManager.Instance.CheckAllVideoAdAvailability();
        }
    }
    #endregion



}
