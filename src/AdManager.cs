/*
 * Wraps the IronSource SDK for rewarded videos, interstitials and a bottom banner, and turns its
 * callbacks into C# events and local state for the rest of the game. Awake initialises the three
 * ad units. Start subscribes every SDK callback and then enables ads, and OnDestroy removes the
 * same subscriptions. Rewarded-video results reach callers through OnRewardedVideoLoaded,
 * OnRewardedVideoReceivedReward and OnRewardedVideoDismissed, while banner callbacks keep the
 * loaded and showing flags current. Interstitial pacing reads limits from SettingsManager and
 * counters from SaveGameManager, and ad opens and banner clicks are reported to
 * AnalyticsInterface.
 */
using System;
using ZalviZo;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{

    public event Action OnInterstitialDismissed;
    public event Action OnRewardedVideoLoaded;
    public event Action OnRewardedVideoDismissed;
    public event Action OnRewardedVideoReceivedReward;

    /// <summary>
    /// Set to Time.time, the seconds since the game started, each time a rewarded video is treated
    /// as dismissed, including the fallback path taken when ads are disabled.
    /// </summary>
    public float LastVideoPlayingTime;

	/// <summary>
	/// Set by Awake after the SDK init calls and cleared by OnDestroy, so unsubscription runs at
	/// most once.
	/// </summary>
	private bool m_isInitialised;
    /// <summary>
    /// False until Initialize runs from Start, so rewarded-video requests made before then take the
    /// disabled path.
    /// </summary>
    private bool IsAdsEnabled;
    /// <summary>
    /// The showing flag is set by ShowBanner and cleared by HideBanner or a load failure. The
    /// loaded flag is set only by the SDK loaded callback and cleared on failure or click.
    /// </summary>
    private bool m_bannerShowing;
	private bool m_bannerLoaded;

	public bool BannerShowing
    {
        get { return m_bannerShowing; }
    }

	public bool BannerLoaded
    {
        get { return m_bannerLoaded; }
    }

    [SerializeField]
    private string m_ironsourceIOSAppKey;
	[SerializeField]
    private string m_ironsourceAndroidAppKey;
	[SerializeField]
    private WatchAdButton m_watchAdButton;

	public WatchAdButton AdButton
    {
        get { return m_watchAdButton; }
    }

    private string m_appKey;

	private void Awake()
	{
        m_appKey = m_ironsourceAndroidAppKey;
		// Each ad unit is initialised separately with the same app key. This happens in Awake so
		// the SDK is set up before Start methods run and request ads.
		IronSource.Agent.init(m_appKey, IronSourceAdUnits.REWARDED_VIDEO);
		IronSource.Agent.init(m_appKey, IronSourceAdUnits.INTERSTITIAL);
		IronSource.Agent.init(m_appKey, IronSourceAdUnits.BANNER);
		IronSource.Agent.shouldTrackNetworkState(true);

		m_isInitialised = true;
        Debug.Log("AdManager - Awake");
	}

	void Start ()
    {
		// The SDK events are reached through the type, so they are static; every handler added
		// here has a matching removal in OnDestroy, and both lists must change together or a
		// handler stays attached after this object is gone.
		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

		IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
		IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
		IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
		IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
		IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
		IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        Debug.Log("Iron source: validate integration");
        IronSource.Agent.validateIntegration();
        // Initialize runs last, so IsAdsEnabled becomes true only after all callbacks are
        // attached.
        Initialize();
		Debug.Log("AdManager - Start");
	}

	#region IronSource Interstitial Video event handlers
	void InterstitialAdLoadFailedEvent(IronSourceError error)
	{
        Debug.Log("Failed To Load");

	}

	void InterstitialAdShowSucceededEvent()
	{
        Debug.Log("Interstial Ad Show Succeeded");
	}

	void InterstitialAdShowFailedEvent(IronSourceError error)
	{
        Debug.Log("Interstial Ad Show Failed");
	}

	void InterstitialAdClickedEvent()
	{
		Debug.Log("Interstial Ad Clicked");
	}

	void InterstitialAdClosedEvent()
	{
        Debug.Log("Interstial Ad Closed");
	}

	void InterstitialAdReadyEvent()
	{
        Debug.Log("Interstial Ad Ready");

	}

	void InterstitialAdOpenedEvent()
	{
        Debug.Log("Interstial Ad Opened");
        AnalyticsInterface.Instance.OnInterstitialOpened();
    }
	#endregion

	#region IronSource Banner event handlers
	void BannerAdLoadedEvent()
	{
		Debug.Log("Banner Loaded");
		m_bannerLoaded = true;
	}

	void BannerAdLoadFailedEvent(IronSourceError error)
	{
		m_bannerShowing = false;
		m_bannerLoaded = false;
		// Invoke finds the method by its name, so renaming LoadBanner stops this retry without a
		// compile error. Each failure schedules exactly one retry 15 seconds later, so repeated
		// failures keep retrying.
		Debug.LogWarningFormat("Banner Failed to load: {0},{1}", error.getErrorCode(), error.getDescription());
		Debug.Log("Trying to load banner again in 15 seconds");
		Invoke("LoadBanner", 15);
	}

	void BannerAdClickedEvent()
	{
		Debug.Log("Banner clicked");
		// After a click the current banner is destroyed and a new one is requested. m_bannerLoaded
		// stays false until the next loaded callback, while m_bannerShowing is left as it was.
		IronSource.Agent.destroyBanner();
		m_bannerLoaded = false;
		LoadBanner();
        AnalyticsInterface.Instance.OnBannerClicked();

    }

	void BannerAdScreenPresentedEvent()
	{
		Debug.Log("Banner presented");
	}

	void BannerAdScreenDismissedEvent()
	{
		Debug.Log("Banner dismissed");
	}

	void BannerAdLeftApplicationEvent()
	{
		Debug.Log("Banner left application");
	}
	#endregion

	#region IronSource Rewarded Video event handlers
	void RewardedVideoAdOpenedEvent()
	{
        Debug.Log("AdManager - Rewarded Video Opened");
	}

	void RewardedVideoAdClosedEvent()
	{
        // Both the closed and the ended callbacks raise the dismissed event, so listeners can be
        // called twice for one video and should allow for that.
        TriggerOnRewardVideoDismissed();
        Debug.Log("AdManager - Rewarded Video Closed");
	}

	void RewardedVideoAvailabilityChangedEvent(bool available)
	{
        Debug.Log("AdManager - Rewarded Video Availability Changed");
        // Only a change to available raises OnRewardedVideoLoaded; a change to unavailable is just
        // logged.
        if (available) OnRewardedVideoLoaded?.Invoke();
    }

	void RewardedVideoAdStartedEvent()
	{
        Debug.Log("AdManager - Rewarded Video Started");
	}

	void RewardedVideoAdEndedEvent()
	{
        TriggerOnRewardVideoDismissed();
        Debug.Log("AdManager - Rewarded Video Ended");
	}

	void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
	{
        // The reward is raised separately from dismissal, and the order of the two follows the
        // order in which the SDK delivers its callbacks.
        if (OnRewardedVideoReceivedReward != null)
        {
            OnRewardedVideoReceivedReward();
        }
        Debug.Log("AdManager - Rewarded Video Completed");
	}

	void RewardedVideoAdShowFailedEvent(IronSourceError error)
	{
        Debug.Log("Rewarded Video Failed To Show");
	}
	#endregion

	void OnApplicationPause(bool pause)
	{

		// Pause and resume are passed on to the SDK.
		IronSource.Agent.onApplicationPause(pause);
	}


	void OnDestroy()
	{
		if (m_isInitialised)
		{
			IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
			IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;

			IronSourceEvents.onBannerAdLoadedEvent -= BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent -= BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent -= BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent -= BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent -= BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent -= BannerAdLeftApplicationEvent;

			IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoAdEndedEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;

			m_isInitialised = false;
		}
	}


    public void Initialize()
    {
        // This is the only assignment of the flag, and it only ever sets it to true.
        IsAdsEnabled = true; 

        Debug.Log("[AdManager] - Ads Enabled " + IsAdsEnabled);
    }
    
    public void TryToShowRewardedVideo()
    {
        // When ads are off, no video plays and the dismissed event fires at once, so callers
        // waiting for the video to end can go on without a reward.
        if (IsAdsEnabled)
        {
            IronSource.Agent.showRewardedVideo();
        }
        else
        {
            TriggerOnRewardVideoDismissed();
        }
    }

    public bool IsRewardedVideoReady()
    {
        if (IsAdsEnabled)
        {
            // A video counts as ready only if the "DefaultRewardedVideo" placement is not capped
            // and the SDK reports one available. Neither SDK call is made when ads are disabled.
            var isCapped = IronSource.Agent.isRewardedVideoPlacementCapped("DefaultRewardedVideo");
            return !isCapped && IronSource.Agent.isRewardedVideoAvailable();
        }
        else
        {
            return false; 
        }

    }

    public void LoadInterstitial()
    {
        IronSource.Agent.loadInterstitial();
    }

    public bool IsInterstitialReady()
    {
        var isReady = IronSource.Agent.isInterstitialReady();
        Debug.Log("Interstitial ready " + isReady);
        return IronSource.Agent.isInterstitialReady();
    }

    public void ShowInterstitial()
    {
        // CheckInterstitial decides the pacing and advances the level counter when it answers no.
        // On yes, the counter goes back to 0 and the current time is saved before the show request
        // is sent.
        if (CheckInterstitial())
        {
            SaveGameManager.Instance.SetLevelsSinceInterstitial(0);
            SaveGameManager.Instance.SetTimeOfInterstitial();
            Debug.Log("showing interstitial");
            IronSource.Agent.showInterstitial();
        }
    }

    public void LoadBanner()
    {
        Debug.Log("Trying to load banner");
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    public void ShowBanner()
    {
        // displayBanner is requested only once the SDK has reported a loaded banner, but
        // ScreenManager is told a banner is shown in both cases.
        if(m_bannerLoaded)
        {
            m_bannerShowing = true;
            IronSource.Agent.displayBanner();
        }

        ScreenManager.Instance.ShowBanner(true);
    }

    public void HideBanner(bool updateScreenSize = true)
    {
		m_bannerShowing = false;
        IronSource.Agent.hideBanner();
        // With the default true, ScreenManager receives false. Passing false keeps the banner
        // space reported as shown while the SDK banner is hidden.
        ScreenManager.Instance.ShowBanner(!updateScreenSize);
    }


    private bool CheckInterstitial()
    {
        var interstitialSettings = SettingsManager.Instance.InterstitialSettings;
        var levelsBetween = interstitialSettings.LevelsBetween;
        var timeBetween = interstitialSettings.TimeBetween;

        var levelsSinceInterstitial = SaveGameManager.Instance.GetLevelsSinceInterstitial();
        var lastInterstitialTime = SaveGameManager.Instance.GetTimeOfInterstitial();

        Debug.LogFormat("Levels since interstitial: {0}, levels between: {1}", levelsSinceInterstitial, levelsBetween);
        // Either rule is enough: the level counter has reached LevelsBetween, or more than
        // TimeBetween minutes have passed since the saved time. With LevelsBetween 3 and the time
        // not yet passed, calls at counts 0, 1 and 2 return false and raise the count to 3, and
        // the fourth call returns true.
        if (levelsSinceInterstitial >= levelsBetween || lastInterstitialTime + new TimeSpan(0, timeBetween, 0) < DateTime.Now)
        {
            return true;
        }
        else if (levelsSinceInterstitial < levelsBetween)
        {
            SaveGameManager.Instance.SetLevelsSinceInterstitial(levelsSinceInterstitial + 1);
        }

        return false;
    }

    /// <summary>
    /// Common exit for rewarded videos: stamps LastVideoPlayingTime, then raises
    /// OnRewardedVideoDismissed if it has subscribers.
    /// </summary>
    void TriggerOnRewardVideoDismissed()
    {
        Debug.Log("TriggerOnRewardVideoDismissed");
        LastVideoPlayingTime = Time.time;
        if (OnRewardedVideoDismissed != null)
        {
            OnRewardedVideoDismissed();
        }
    }

}
