// Stand-in for the ironSource ad SDK: the ad events AdManager subscribes to, raised by IronSource.Agent.
using System;

public static class IronSourceEvents
{
    /// <summary>
    /// Plain public delegate fields, which any code can overwrite or invoke; in the ironSource SDK
    /// these are events, open only to adding and removing handlers.
    /// </summary>
    public static Action onInterstitialAdReadyEvent;
    public static Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdClosedEvent;

    public static Action onBannerAdLoadedEvent;
    public static Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static Action onBannerAdClickedEvent;
    public static Action onBannerAdScreenPresentedEvent;
    public static Action onBannerAdScreenDismissedEvent;
    public static Action onBannerAdLeftApplicationEvent;

    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action onRewardedVideoAdStartedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public class IronSourceError
{
    private readonly int m_code;
    private readonly string m_description;

    public IronSourceError(int code, string description)
    {
        m_code = code;
        m_description = description;
    }

    public int getErrorCode()
    {
        return m_code;
    }

    public string getDescription()
    {
        return m_description;
    }
}

/// <summary>
/// The placement a rewarded video was shown for; AdManager reads nothing from it.
/// </summary>
public class IronSourcePlacement
{
}
