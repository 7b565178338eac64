/*
 * Collects game state from SaveGameManager, CoinManager, BoardLoader, ClueHandler and
 * BoardProgressManager and sends it as analytics events to up to three back ends: Spitfire
 * DavinciEvents through TrackVars, Fabric Answers through dictionaries, and GameAnalytics. Level
 * start and completion, hints, pauses, purchases, ratings and ad events each build their own
 * payload. AddEventDetails appends the shared difficulty and level number fields. Some calls also
 * post one-time milestones through AttributionManager. Level completion reads the per-level hint
 * data before clearing it, so it must be sent before the next level records new hints.
 */
using TorroVel;
using ZalviZo;
using SpitfireApi;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AnalyticsInterface : Singleton<AnalyticsInterface>
{
    #region Strings
    /// <summary>
    /// Event names and attribute keys shared by several methods. Keys for single words are built by
    /// appending an index, such as "CompletedWords0".
    /// </summary>
    private const string LevelCompleteEvent = "LevelComplete";
    private const string LevelStartEvent = "LevelStart";
    private const string LevelNumberString = "LevelNumber";
    private const string TotalHintsUsedString = "TotalHintsUsed";
    private const string HintsUsedLevelString = "HintsUsedThisLevel";
    private const string TotalVideoHintsUsedString = "TotalVideoHintsUsed";
    private const string VideoHintsUsedLevelString = "VideoHintsUsedThisLevel";
    private const string CoinBalanceString = "CoinBalance";
    private const string WordsUsedHintsString = "WordsUsedHintsOn";
    private const string WordsUsedVideoHintsString = "WordsUsedVideoHintsOn";
    private const string ApplicationPausedString = "OnApplicationPaused";
    private const string ApplicationUnpausedString = "OnApplicationUnpaused";
    private const string CompletedWordsString = "CompletedWords";
    private const string UncompletedWordsString = "UncompletedWords";
    #endregion

    void Awake()
    {
        // Logging is switched off here for the whole application, so once this Awake has run,
        // Debug.Log calls in every script, AdManager's included, produce no output.
        GameAnalyticsSDK.GameAnalytics.Initialize();
        Debug.unityLogger.logEnabled = false;
    }

    public void OnLevelComplete()
    {
        // Here progress is used directly as the level number, unlike OnLevelStart and the pause
        // events, which report progress + 1.
        var hintsUsed = SaveGameManager.Instance.GetHintsUsed();
        var videoHintsUsed = SaveGameManager.Instance.GetVideoHintsUsed();
        var progress = SaveGameManager.Instance.GetProgress();
        var coinBalance = CoinManager.Instance.CoinBalance;
        var wordsUsedHints = SaveGameManager.Instance.GetWordsUsedHints();
        var wordsUsedVideoHints = SaveGameManager.Instance.GetWordsUsedVideoHints();
        var hintsUsedLevel = SaveGameManager.Instance.GetHintsUsedLevel();
        var videoHintsUsedLevel = SaveGameManager.Instance.GetVideoHintsUsedLevel();

        var tv = TrackVars.Create();
        tv.Add(LevelNumberString, progress);
        tv.Add(TotalHintsUsedString, hintsUsed);
        tv.Add(HintsUsedLevelString, hintsUsedLevel);
        tv.Add(TotalVideoHintsUsedString, videoHintsUsed);
        tv.Add(VideoHintsUsedLevelString, videoHintsUsedLevel);
        tv.Add(CoinBalanceString, coinBalance);
        tv.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());

        // Each word gets its own numbered key; for example, two hinted words become
        // WordsUsedHintsOn0 and WordsUsedHintsOn1.
        for (int i = 0; i < wordsUsedHints.Count; i++)
        {
            tv.Add(WordsUsedHintsString + i, wordsUsedHints[i]);
        }

        for (int i = 0; i < wordsUsedVideoHints.Count; i++)
        {
            tv.Add(WordsUsedVideoHintsString + i, wordsUsedVideoHints[i]);
        }
        // FirstLevelComplete is posted when GetProgress returns 0 at completion time.
        if (progress == 0)
        {
            AttributionManager.Instance.PostUniqueEvent("FirstLevelComplete");
        }
        Spitfire.Instance.DavinciEvents.LogCustomEvent(LevelCompleteEvent, tv);
        Fabric.Answers.Answers.LogLevelEnd(progress.ToString());
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, progress.ToString());
        // The per-level hint words and counts are cleared only after all three back ends have been
        // sent the event, so the next level starts with empty lists.
        SaveGameManager.Instance.ClearWordsUsedHints();
        SaveGameManager.Instance.ClearHintsUsedLevel();
        SaveGameManager.Instance.ClearWordsUsedVideoHints();
        SaveGameManager.Instance.ClearVideoHintsUsedLevel();
    }

    public void OnLevelStart()
    {
        var hintsUsed = SaveGameManager.Instance.GetHintsUsed();
        var videoHintsUsed = SaveGameManager.Instance.GetVideoHintsUsed();
        var progress = SaveGameManager.Instance.GetProgress();
        var coinBalance = CoinManager.Instance.CoinBalance;
        var uncompleteWords = BoardLoader.Instance.GetBoardManager.GetUncompletedWords();
        var completeWords = BoardLoader.Instance.GetBoardManager.GetCompletedWords();

        var tv = TrackVars.Create();
        // The level number is progress + 1; when progress is -1 the number sent is 0, and
        // FirstLaunch is posted below.
        tv.Add(LevelNumberString, progress + 1);
        tv.Add(TotalHintsUsedString, hintsUsed);
        tv.Add(TotalVideoHintsUsedString, videoHintsUsed);
        tv.Add(CoinBalanceString, coinBalance);
        tv.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());
        // Word lists are sent only when at least one word is already completed. A board with no
        // completed words sends neither list, while a partly solved board sends both.
        if (completeWords.Count > 0)
        {
            for (int i = 0; i < completeWords.Count; i++)
            {
                tv.Add(CompletedWordsString + i, completeWords[i]);
            }
            for (int i = 0; i < uncompleteWords.Count; i++)
            {
                tv.Add(UncompletedWordsString + i, uncompleteWords[i]);
            }
        }
        Spitfire.Instance.DavinciEvents.LogCustomEvent(LevelStartEvent, tv);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, (progress + 1).ToString());
        Fabric.Answers.Answers.LogLevelStart((progress + 1).ToString());
        if (progress == -1)
        {
            AttributionManager.Instance.PostUniqueEvent("FirstLaunch");
        }
    }

    public void MuteButtonPressed(bool muted)
    {
        if (muted)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Muted");
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Unmuted");
        }
        // Fabric Answers takes a plain dictionary, so the mute state is sent as the string "True"
        // or "False".
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Muted", muted.ToString());
        Fabric.Answers.Answers.LogCustom("AudioMuted", dict);
    }

    public void HintUsed()
    {
        var dict = new Dictionary<string, object>();
        TrackVars tv = TrackVars.Create();

        // AddEventDetails adds DifficultySetting and LevelNumber to both payloads. Dictionary.Add
        // throws on a repeated key, so any key added to dict afterwards must differ from these
        // two.
        AddEventDetails(ref tv, ref dict);

        // GetCurrentWord is called once for each back end and again for the save, so all of them
        // record the word that is current at the time of the call.
        dict.Add("Word", ClueHandler.Instance.GetCurrentWord());
        Fabric.Answers.Answers.LogCustom("HintUsed", dict);

        tv.Add("WordHintUsedOn", ClueHandler.Instance.GetCurrentWord());
        tv.Add("CurrentCoinBalance", CoinManager.Instance.CoinBalance);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("HintUsed", tv);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HintUsed:"+ClueHandler.Instance.GetCurrentWord());

        // Stores the hinted word so that it appears in the WordsUsedHintsOn keys of the next
        // LevelComplete event.
        SaveGameManager.Instance.SetWordsUsedHints(ClueHandler.Instance.GetCurrentWord());
    }

    public void VideoHintUsed()
    {
        var dict = new Dictionary<string, object>();
        TrackVars tv = TrackVars.Create();

        AddEventDetails(ref tv, ref dict);

        dict.Add("Word", ClueHandler.Instance.GetCurrentWord());
        Fabric.Answers.Answers.LogCustom("VideoHintUsed", dict);

        tv.Add("WordHintUsedOn", ClueHandler.Instance.GetCurrentWord());
        tv.Add("CurrentCoinBalance", CoinManager.Instance.CoinBalance);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("VideoHintUsed", tv);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoHintUsed:" + ClueHandler.Instance.GetCurrentWord());

        SaveGameManager.Instance.SetWordsUsedVideoHints(ClueHandler.Instance.GetCurrentWord());
        // Unlike a plain hint, a video hint also posts the VideoWatch milestone.
        AttributionManager.Instance.PostUniqueEvent("VideoWatch");
    }

    void OnApplicationPause(bool paused)
    {
        // Unity calls this on pause and on resume, and it sends the matching event.
        if(paused)
        {
            OnApplicationPausedEvent();
        }
        else
        {
            OnApplicationUnpausedEvent();
        }
    }

    public void OnApplicationUnpausedEvent()
    {
        // Nothing is sent when GetBoardManager returns null, since the payload needs the board's
        // word lists.
        var boardManager = BoardLoader.Instance.GetBoardManager;
        if (boardManager != null)
        {
            var completedWords = boardManager.GetCompletedWords();
            var uncompletedWords = boardManager.GetUncompletedWords();
            var hintsUsedLevel = SaveGameManager.Instance.GetHintsUsedLevel();
            var videoHintsUsedLevel = SaveGameManager.Instance.GetVideoHintsUsedLevel();

            TrackVars tv = TrackVars.Create();
            for (int i = 0; i < completedWords.Count; i++)
            {
                tv.Add(CompletedWordsString + i, completedWords[i]);
            }
            for (int i = 0; i < uncompletedWords.Count; i++)
            {
                tv.Add(UncompletedWordsString + i, uncompletedWords[i]);
            }

            tv.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());
            // Reports the level being played as progress + 1, matching OnLevelStart.
            tv.Add(LevelNumberString, SaveGameManager.Instance.GetProgress() + 1);
            tv.Add(HintsUsedLevelString, hintsUsedLevel);
            tv.Add(VideoHintsUsedLevelString, videoHintsUsedLevel);

            Spitfire.Instance.DavinciEvents.LogCustomEvent(ApplicationUnpausedString, tv);
        }
    }

    /// <summary>
    /// Builds the same payload as OnApplicationUnpausedEvent; only the event name differs.
    /// </summary>
    public void OnApplicationPausedEvent()
    {
        var boardManager = BoardLoader.Instance.GetBoardManager;
        if (boardManager != null)
        {
            var completedWords = boardManager.GetCompletedWords();
            var uncompletedWords = boardManager.GetUncompletedWords();
            var hintsUsedLevel = SaveGameManager.Instance.GetHintsUsedLevel();
            var videoHintsUsedLevel = SaveGameManager.Instance.GetVideoHintsUsedLevel();

            TrackVars tv = TrackVars.Create();
            for (int i = 0; i < completedWords.Count; i++)
            {
                tv.Add(CompletedWordsString + i, completedWords[i]);
            }
            for (int i = 0; i < uncompletedWords.Count; i++)
            {
                tv.Add(UncompletedWordsString + i, uncompletedWords[i]);
            }

            tv.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());
            tv.Add(LevelNumberString, SaveGameManager.Instance.GetProgress() + 1);
            tv.Add(HintsUsedLevelString, hintsUsedLevel);
            tv.Add(VideoHintsUsedLevelString, videoHintsUsedLevel);

            Spitfire.Instance.DavinciEvents.LogCustomEvent(ApplicationPausedString, tv);
        }
    }

    public void OnStartCheckout(Product p)
    {
        // Currency and price come from the store metadata of the Unity IAP product.
        var currencyCode = p.metadata.isoCurrencyCode;
        var localizedPrice = p.metadata.localizedPrice;

        var dict = new Dictionary<string, object>();
        TrackVars tv = TrackVars.Create();

        dict.Add("productID", p.definition.id);

        AddEventDetails(ref tv, ref dict);

        // Only Fabric Answers receives this event; the TrackVars object is filled but not sent,
        // and the quantity is fixed at 1.
        Fabric.Answers.Answers.LogStartCheckout(localizedPrice, currencyCode, 1, dict);
    }

    public void OnPurchaseSuccess(CommerceProduct product, Product p, string receipt)
    {
        var currencyCode = p.metadata.isoCurrencyCode;
        var localizedPrice = p.metadata.localizedPrice;

        var tv = TrackVars.Create();
        var dict = new Dictionary<string, object>();

        tv.Add("productName", product.name);
        tv.Add("currencyCode", currencyCode);
        tv.Add("price", localizedPrice);

        AddEventDetails(ref tv, ref dict);

        // product.foreignId is passed as both the item name and the item ID.
        Fabric.Answers.Answers.LogPurchase(localizedPrice, currencyCode, true, product.foreignId, null, product.foreignId);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("PurchaseSuccess", tv);
        // GameAnalytics takes the amount as an integer in minor units: a price of 0.99 becomes 99,
        // and the cast drops fractions, so 1.999 becomes 199.
        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(currencyCode, (int)(localizedPrice * 100), "CoinPack", p.definition.id, "Shop");

        // FirstIAP is posted only while BoughtFirstIAP returns false.
        if(!SaveGameManager.Instance.BoughtFirstIAP())
        {
            AttributionManager.Instance.PostUniqueEvent("FirstIAP");
        }

    }

    public void OnShopOpen()
    {
        // Opening the shop is logged as an add-to-cart event with no details.
        Fabric.Answers.Answers.LogAddToCart();
    }

    public void OnRateGame(int rating)
    {
        var tv = TrackVars.Create();
        var dict = new Dictionary<string, object>();
        // The same rating goes into both payloads under keys that differ in case: starRating and
        // StarRating.
        tv.Add("starRating", rating);
        dict.Add("StarRating", rating);
        AddEventDetails(ref tv, ref dict);

        Spitfire.Instance.DavinciEvents.LogCustomEvent("OnRateGame", tv);
        Fabric.Answers.Answers.LogCustom("RateGame", dict);

    }

    public void OnInterstitialOpened()
    {
        var tv = TrackVars.Create();
        var dict = new Dictionary<string, object>();
        AddEventDetails(ref tv, ref dict);
        // Called by AdManager when an interstitial opens; carries only the shared difficulty and
        // level fields.
        Spitfire.Instance.DavinciEvents.LogCustomEvent("OnInterstitialOpened", tv);
        Fabric.Answers.Answers.LogCustom("InterstitialOpened", dict);
    }

    public void OnBannerClicked()
    {
        var tv = TrackVars.Create();
        var dict = new Dictionary<string, object>();
        // Called by AdManager when the banner is clicked; like the interstitial event, it holds
        // only the shared fields.
        AddEventDetails(ref tv, ref dict);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("OnBannerClicked", tv);
        Fabric.Answers.Answers.LogCustom("BannerClicked", dict);

    }

    /// <summary>
    /// Both arguments are passed by ref, though only their contents change. The level number comes
    /// from BoardProgressManager rather than from SaveGameManager progress, and in the dictionary
    /// it is stored as a double.
    /// </summary>
    private void AddEventDetails(ref TrackVars tv, ref Dictionary<string, object> dict)
    {
        tv.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());
        tv.Add(LevelNumberString, BoardProgressManager.Instance.GetLevelNumber());
        dict.Add("DifficultySetting", SaveGameManager.Instance.GetDifficultySetting().ToString());
        dict.Add(LevelNumberString, (double)BoardProgressManager.Instance.GetLevelNumber());
    }
}
