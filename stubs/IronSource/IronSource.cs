// Stand-in for the ironSource ad SDK: IronSource.Agent shows ads at once. After init a rewarded video
// is available and not capped; showing it raises opened, started, rewarded, ended and closed, and a
// new video is then available. An interstitial is ready once loaded and used up when shown.
// A loaded banner is ready at once.
using UnityEngine;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();

    private bool m_rewardedVideoAvailable;
    private bool m_interstitialReady;

    public void init(string appKey, string adUnit)
    {
        EngineHost.RecordActivity("ad: init " + adUnit);
        if (adUnit == IronSourceAdUnits.REWARDED_VIDEO)
        {
            m_rewardedVideoAvailable = true;
        }
    }

    /// <summary>
    /// This body is empty, as are validateIntegration and onApplicationPause below; the real SDK
    /// acts on each of them.
    /// </summary>
    public void shouldTrackNetworkState(bool track)
    {
    }

    public void validateIntegration()
    {
    }

    public void onApplicationPause(bool pause)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return m_rewardedVideoAvailable;
    }

    /// <summary>
    /// The placement name is ignored and the result is always false. The real SDK gives true once a
    /// placement has reached its cap.
    /// </summary>
    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    public void showRewardedVideo()
    {
        EngineHost.RecordActivity("ad: rewarded video shown");
        IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(m_rewardedVideoAvailable);
    }

    public void loadInterstitial()
    {
        EngineHost.RecordActivity("ad: interstitial loaded");
        m_interstitialReady = true;
        IronSourceEvents.onInterstitialAdReadyEvent?.Invoke();
    }

    public bool isInterstitialReady()
    {
        return m_interstitialReady;
    }

    public void showInterstitial()
    {
        if (!m_interstitialReady)
        {
            EngineHost.RecordActivity("ad: interstitial not ready to show");
            IronSourceEvents.onInterstitialAdShowFailedEvent?.Invoke(new IronSourceError(1, "No interstitial loaded"));
            return;
        }
        m_interstitialReady = false;
        EngineHost.RecordActivity("ad: interstitial shown");
        IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke();
        IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        EngineHost.RecordActivity("ad: banner loaded " + size + " at " + position);
        IronSourceEvents.onBannerAdLoadedEvent?.Invoke();
    }

    public void displayBanner()
    {
        EngineHost.RecordActivity("ad: banner displayed");
    }

    public void hideBanner()
    {
        EngineHost.RecordActivity("ad: banner hidden");
    }

    public void destroyBanner()
    {
        EngineHost.RecordActivity("ad: banner destroyed");
    }
}
