using ZalviZo;
using UnityEngine;

/// <summary>
/// Holds the tuning that the other managers read: when to ask for a review and for notifications,
/// how far apart interstitials are, and a difficulty that overrides the player's choice.
/// </summary>
public class SettingsManager : Singleton<SettingsManager>
{
    [SerializeField]
    private ReviewSettings m_reviewSettings;

    [SerializeField]
    private NotificationSettings m_notificationSettings;

    [SerializeField]
    private InterstitialSettings m_interstitialSettings;

    [SerializeField]
    private bool m_forceDifficulty;

    [SerializeField]
    private DifficultyEnum m_forcedDifficulty;

    public ReviewSettings ReviewSettings
    {
        get { return m_reviewSettings; }
    }

    public NotificationSettings NotificationSettings
    {
        get { return m_notificationSettings; }
    }

    public InterstitialSettings InterstitialSettings
    {
        get { return m_interstitialSettings; }
    }

    /// <summary>
    /// When true, ForcedDifficulty is used in place of the player's saved difficulty.
    /// </summary>
    public bool ForceDifficulty
    {
        get { return m_forceDifficulty; }
    }

    public DifficultyEnum ForcedDifficulty
    {
        get { return m_forcedDifficulty; }
    }
}
