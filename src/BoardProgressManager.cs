using System.Collections.Generic;
using IxvoRa;
using static IxvoRa.EventTypes;
using ZalviZo;
using UnityEngine;

/// <summary>
/// Loads levels in order and stores level progression
/// </summary>
public class BoardProgressManager : Singleton<BoardProgressManager>
{
    [SerializeField] private LevelOrder m_normalLevels;
    [SerializeField] private LevelOrder m_easyLevels;

    /// <summary>
    /// Current difficulty's level order
    /// </summary>
    private LevelOrder m_levels;

    /// <summary>
    /// Current level index
    /// </summary>
    private int m_levelIndex;

    /// <summary>
    /// Current level configuration
    /// </summary>
    private LevelConfig m_currentLevel;

    /// <summary>
    /// Stores a list of completed levels
    /// </summary>
    private List<LevelConfig> m_completedLevels = new List<LevelConfig>();

    /// <summary>
    /// Loads level index and difficulty
    /// </summary>
    void Awake()
    {
        // Saved progress is the index of the last completed level, so a fresh save of -1 makes the
        // first call to LoadNextLevel load index 0.
        m_levelIndex = SaveGameManager.Instance.GetProgress();

        // A forced difficulty from settings takes priority over the player's saved choice.
        if (SettingsManager.Instance.ForceDifficulty)
        {
            SetDifficultyLevels(SettingsManager.Instance.ForcedDifficulty);
            return;
        }

        SetDifficultyLevels(SaveGameManager.Instance.GetDifficultySetting());
    }

    /// <summary>
    /// Loads next level in order
    /// </summary>
    /// <param name="resetTiles">True if tiles should be set back to original content and were not cleared</param>
    /// <param name="showInGameScreen">If this is false then dont force UI to in-game screen</param>
    public void LoadNextLevel(bool resetTiles = true, bool showInGameScreen = true)
    {
        // The last entry is never reached through the increment below, so with N levels the loaded
        // index stops at N-2 and the next call shows the completion screen instead.
        if (m_levelIndex < m_levels.Levels.Count - 1)
        {
            // Grab previously saved level index and the actually loaded level index
            var savedLevelIndex = SaveGameManager.Instance.GetProgress();

            // The in-game screen is shown before the board is rebuilt so the new level appears on
            // it.
            if (showInGameScreen)
            {
                ScreenManager.Instance.ShowInGameScreen();
            }

            // This prevents the level index being set each time a user revisits a level
            if (m_levelIndex == savedLevelIndex)
            {
                // Only advance when the loaded index matches the saved one; replaying an earlier
                // level through LoadLevel keeps that level's index instead of skipping ahead.
                m_levelIndex++;
            }

            // Store all of the tiles used and reset their visibility, text and swipe colours
            BoardLoader.Instance.ReturnTiles();

            // Sets the new current level
            m_currentLevel = m_levels.Levels[m_levelIndex];

            // Loads the current level
            BoardLoader.Instance.LoadBoard(m_currentLevel, resetTiles);

            AnalyticsInterface.Instance.OnLevelStart();

            // Check for any tutorials
            TutorialManager.Instance.CheckTutorial(m_levelIndex);
        }
        // Player has completed all levels
        else
        {
            ScreenManager.Instance.ShowLevelCompleteScreen();
            BoardLoader.Instance.GetBoardManager.ActivateBoardCompleteParticles(true);
        }

        // Reload interstitial
        if ( !AdManager.Instance.IsInterstitialReady() )
        {
            AdManager.Instance.LoadInterstitial();
        }

        // Attempt to recall banner
        if (!AdManager.Instance.BannerLoaded)
        {
            Debug.Log("Trying to show banner");
            AdManager.Instance.LoadBanner();
        }

        ReviewSettings reviewSettings = SettingsManager.Instance.ReviewSettings;

        // Show rate popup
        if (m_levelIndex >= reviewSettings.InitialLevel && !SaveGameManager.Instance.GetPlayerDidReviewGame() &&
            m_levelIndex > SaveGameManager.Instance.GetPlayerAskedToReviewLevelNumber() + reviewSettings.LevelsBetween &&
            TutorialManager.Instance.ActiveTutorial == null)
        {
            ScreenManager.Instance.ShowPopupScreen(PopupType.RateGame);
            SaveGameManager.Instance.AskedPlayerToReview(m_levelIndex);
        }

        // Trigger native accept notifications dialog
        NotificationSettings notificationSettings = SettingsManager.Instance.NotificationSettings;

        // Wait for the initial level and the configured number of levels between requests
        if (m_levelIndex >= notificationSettings.InitialLevel &&
            m_levelIndex > SaveGameManager.Instance.GetPlayerAskedNotificationLevelNumber() + notificationSettings.LevelsBetween)
        {
            Debug.Log("Show notification popup");
            NotificationManager.Instance.TryAskForNotificationPermission();
            SaveGameManager.Instance.AskedPlayerForNotifications(m_levelIndex);

            // Pause the tutorial
            TutorialManager.Instance.PauseTutorial();
        }
    }

    /// <summary>
    /// Loads level number
    /// </summary>
    /// <param name="levelNumber"></param>
    public void LoadLevel(int levelNumber)
    {
        // Level numbers are 1-based and LoadNextLevel increments before loading, so passing 5 sets
        // the index to 4, which is loaded only if it equals saved progress; otherwise index 4
        // stays and that entry is shown.
        levelNumber--;

        m_levelIndex = levelNumber;

        // Tiles are not reset here, so a revisited level keeps its content as LoadBoard receives
        // it.
        LoadNextLevel(false);
    }

    /// <summary>
    /// Check off level as complete and save the level number
    /// Loads the complete level screen
    /// </summary>
    public void CompleteLevel()
    {
        // Saves the index just played, which LoadNextLevel then compares against to decide whether
        // to advance.
        SaveGameManager.Instance.SaveProgress(m_levelIndex);

        AnalyticsInterface.Instance.OnLevelComplete();

        // The callback runs after the screen fades in, so purchases and interstitials do not
        // interrupt the transition.
        ScreenManager.Instance.ShowLevelCompleteScreen(LevelCompleteActions);

        // When a user completes a level they can play an ad for a coins bonus
        SaveGameManager.Instance.SetCanPlayVideoAd(true);
        
        // Enable the ad button on level completion
        AdManager.Instance.AdButton.CanPlayAd = true;
    }

    /// <summary>
    /// This function is called once the level complete screen has faded in
    /// This ensures ads are played either after the fade or in the background
    /// </summary>
    private void LevelCompleteActions()
    {
        IAPManager.Instance.PurchaseLevelComplete();

        if (AdManager.Instance.IsInterstitialReady() )
        {
            AdManager.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Returns the current level the user is on
    /// </summary>
    /// <returns></returns>
    public LevelConfig GetCurrentLevel()
    {
        return m_currentLevel;
    }

    /// <summary>
    /// Returns the current level number
    /// </summary>
    /// <returns></returns>
    public int GetLevelNumber()
    {
        // Converts the 0-based index to the 1-based number shown to players.
        return m_levelIndex + 1;
    }

    /// <summary>
    /// Returns the last level number in the current list
    /// </summary>
    /// <returns></returns>
    public int GetLastLevelNumber()
    {
        return m_levels.Levels.Count;
    }

    /// <summary>
    /// Resets the progress to 0 by calling SaveProgress with -1, which is incremented acting as the first level index
    /// </summary>
    public void ResetProgress()
    {
        SaveGameManager.Instance.ClearSavedWords();

        // -1 so the next LoadNextLevel increments to index 0.
        m_levelIndex = -1;
        SaveGameManager.Instance.SaveProgress(m_levelIndex);
    }

    public void SetDifficultyLevels( DifficultyEnum difficulty )
    {
        switch (difficulty)
        {
            case DifficultyEnum.Easy:
                m_levels = m_easyLevels;
                break;
            case DifficultyEnum.Normal:
                m_levels = m_normalLevels;
                break;
            case DifficultyEnum.Hard:
                // Hard has no level list of its own, so it plays the Normal list.
                m_levels = m_normalLevels;
                break;
            default:
                // Any value outside the three handled cases is rejected.
                throw new System.ArgumentOutOfRangeException("difficulty", difficulty, null);
        }
    }
}
