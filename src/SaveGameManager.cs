/*
 * Singleton that reads and writes game state through Spitfire's key-value persistence, each value
 * under its own string key. Every getter passes a default value to the store. Counters are read,
 * incremented and written back. Tutorial flags are OR-merged and stored as a float. Board clues
 * and found words share one board-name key, so only one board's data is kept. Progress also
 * consults PlayerPrefs and takes the larger value. Saving a difficulty also pushes it to the board
 * progress manager.
 */
using System.Collections.Generic;
using ZalviZo;
using SpitfireApi;
using UnityEngine;

public class SaveGameManager : Singleton<SaveGameManager>
{
    /// <summary>
    /// These strings are the keys in the persistent store. Changing one loses access to values
    /// saved under the old key.
    /// </summary>
    const string CoinBalanceString = "CoinBalance";
    const string ProgressString = "Progress";
	const string TutorialProgressString = "TutorialProgress";
	const string HintsUsedString = "HintsUsed";
	const string VideoHintsUsedString = "VideoHintsUsed";
	const string HintsUsedLevelString = "HintsUsedThisLevel";
	const string VideoHintsUsedLevelString = "VideoHintsUsedThisLevel";
	const string FirstIAPString = "FirstIAP";
	const string PlayerReviewedGameString = "PlayerReviewedGame";
	const string PlayerAskedForReviewLevelString = "AskedPlayerToReview";
	const string PlayerAskedForNotificationLevelString = "AskedPlayerForNotifications";
	const string BoardNameString = "BoardName";
	const string BoardClueString = "BoardClues";
	const string FoundWordsString = "FoundWords";
	const string MuteString = "GameMuted";
	const string WalletString = "Wallet";
	const string WordsUsedHintsString = "WordsHintsUsedOn";
	const string WordsUsedVideoHintsString = "WordsVideoHintsUsedOn";
	const string LevelsSinceInterstitialString = "LevelsSinceInterstitial";
	const string TimeSinceInterstitialString = "TimeSinceInterstitial";

	const string CanPlayVideoAdString = "CanPlayVideoAd";

	#region AppData

	public void SaveCoinBalance(int balance)
    {
        Spitfire.Instance.Persistence.Put(CoinBalanceString, balance);
    }

    public int GetCoinBalance()
    {
		// With no stored balance the store falls back to -1, which stays distinct from a real zero
		// balance.
		int balance = -1;
        balance = Spitfire.Instance.Persistence.Get<int>(CoinBalanceString, balance);
        return balance;
    }

    public void SaveProgress(int levelNumber)
    {
        Spitfire.Instance.Persistence.Put(ProgressString, levelNumber);
    }

    public int GetProgress()
    {
		int levelNumber = -1;
        levelNumber = Spitfire.Instance.Persistence.Get<int>(ProgressString, levelNumber);
		// Both stores default to -1 and the larger value wins. For example, Spitfire 4 and
		// PlayerPrefs 7 return 7, and if neither holds a value the result is -1. SaveProgress
		// writes only Spitfire, so a larger PlayerPrefs value keeps winning.
		int levelNumberPlayerPrefs = -1;
		levelNumberPlayerPrefs = PlayerPrefs.GetInt(ProgressString, levelNumberPlayerPrefs);
		if (levelNumberPlayerPrefs > levelNumber)
		{
			levelNumber = levelNumberPlayerPrefs;
		}
        return levelNumber;
    }

	public void SaveTutorialProgress(TutorialProgress progress)
	{
		// Merges rather than replaces: saving flag B over a stored A keeps A|B, and no flag is
		// cleared here. Storing through float stays exact while the combined value is below 2^24.
		TutorialProgress savedProgress = GetTutorialProgress();
		savedProgress |= progress;
		Spitfire.Instance.Persistence.Put(TutorialProgressString, (float)savedProgress);
	}

	public TutorialProgress GetTutorialProgress()
	{
		// With nothing stored the result is the enum value 1, not zero.
		float savedProgressFloat = 1f;
		savedProgressFloat = Spitfire.Instance.Persistence.Get<float>(TutorialProgressString, savedProgressFloat);
		TutorialProgress savedProgress = (TutorialProgress)savedProgressFloat;
		return savedProgress;
	}

	public void SaveHintUsed()
	{
		// This is a read-increment-write. With 4 stored it writes 5; with nothing stored it starts
		// from 0 and writes 1.
		int hintsUsed = GetHintsUsed();
		hintsUsed++;
		Spitfire.Instance.Persistence.Put(HintsUsedString, hintsUsed);
	}

	public int GetHintsUsed()
	{
		int hintsUsed = 0;
		hintsUsed = Spitfire.Instance.Persistence.Get<int>(HintsUsedString, hintsUsed);
		return hintsUsed;
	}

	public void SaveHintsUsedLevel()
	{
		// This per-level count is separate from the lifetime count in SaveHintUsed and is reset by
		// ClearHintsUsedLevel.
		int hintsUsedLevel = GetHintsUsedLevel();
		hintsUsedLevel++;
		Spitfire.Instance.Persistence.Put(HintsUsedLevelString, hintsUsedLevel);
	}

	public int GetHintsUsedLevel()
	{
		int hintsUsedLevel = 0;
		hintsUsedLevel = Spitfire.Instance.Persistence.Get<int>(HintsUsedLevelString, hintsUsedLevel);
		return hintsUsedLevel;
	}

	public void ClearHintsUsedLevel()
	{
		// Writing 0 reads back the same as a missing key, because the getter's default is also 0.
		Spitfire.Instance.Persistence.Put(HintsUsedLevelString, 0);
	}

	public void SaveVideoHintUsed()
	{
		int videoHintsUsed = GetVideoHintsUsed();
		videoHintsUsed++;
		Spitfire.Instance.Persistence.Put(VideoHintsUsedString, videoHintsUsed);
	}

	public int GetVideoHintsUsed()
	{
		int videoHintsUsed = 0;
		videoHintsUsed = Spitfire.Instance.Persistence.Get<int>(VideoHintsUsedString, videoHintsUsed);
		return videoHintsUsed;
	}

	public void SaveVideoHintsUsedLevel()
	{
		// This is the video counterpart of the per-level hint count, with the same
		// read-increment-write and a reset to 0 in ClearVideoHintsUsedLevel.
		int videoHintsUsedLevel = GetVideoHintsUsedLevel();
		videoHintsUsedLevel++;
		Spitfire.Instance.Persistence.Put(VideoHintsUsedLevelString, videoHintsUsedLevel);
	}

	public int GetVideoHintsUsedLevel()
	{
		int videoHintsUsedLevel = 0;
		videoHintsUsedLevel = Spitfire.Instance.Persistence.Get<int>(VideoHintsUsedLevelString, videoHintsUsedLevel);
		return videoHintsUsedLevel;
	}

	public void ClearVideoHintsUsedLevel()
	{
		Spitfire.Instance.Persistence.Put(VideoHintsUsedLevelString, 0);
	}

	/// <summary>
	/// Only one board's clues are stored; saving a different board name replaces the name and the
	/// clues, and drops the found words of the board before.
	/// </summary>
	public void SaveBoardClues(string boardName, Dictionary<string, string> wordAndCluesDictionary)
	{
		string savedBoard = string.Empty;
		// If no board name is stored, the name and clues are written and any stored found words
		// are left as they are.
		if (GetBoardName(out savedBoard))
		{
			if (boardName != savedBoard)
			{
				Spitfire.Instance.Persistence.Put(BoardNameString, boardName);
				Spitfire.Instance.Persistence.Remove(FoundWordsString);
			}
			Spitfire.Instance.Persistence.Put(BoardClueString, wordAndCluesDictionary);
		}
		else
		{
			Spitfire.Instance.Persistence.Put(BoardNameString, boardName);
			Spitfire.Instance.Persistence.Put(BoardClueString, wordAndCluesDictionary);
		}
	}

	public bool GetBoardClues(string boardName, out Dictionary<string, string> wordAndCluesDictionary)
	{
		wordAndCluesDictionary = new Dictionary<string, string>();
		// An empty requested name returns false with an empty dictionary.
		if (boardName != string.Empty)
		{
			string savedBoard = string.Empty;
			// On a name mismatch the fresh empty dictionary is kept, so the result is false even
			// if clues exist for another board.
			if (GetBoardName(out savedBoard) && savedBoard == boardName)
			{
				wordAndCluesDictionary = Spitfire.Instance.Persistence.Get<Dictionary<string, string>>(BoardClueString, wordAndCluesDictionary);
			}

			// The null check covers a null value from the store. An empty stored dictionary also
			// returns false.
			if (wordAndCluesDictionary != null && wordAndCluesDictionary.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shares the single board-name key with the clues, so saving words for a new board drops the
	/// old board's clues.
	/// </summary>
	public void SaveWordsFound(string boardName, List<string> foundWords)
	{
		string savedBoard = string.Empty;
		if (GetBoardName(out savedBoard))
		{
			if (boardName != savedBoard)
			{
				Spitfire.Instance.Persistence.Put(BoardNameString, boardName);
				Spitfire.Instance.Persistence.Remove(BoardClueString);
			}
			Spitfire.Instance.Persistence.Put(FoundWordsString, foundWords);
		}
		else
		{
			Spitfire.Instance.Persistence.Put(BoardNameString, boardName);
			Spitfire.Instance.Persistence.Put(FoundWordsString, foundWords);
		}
	}

	public bool GetWordsFound(string boardName, out List<string> foundWords)
	{
		foundWords = new List<string>();
		// This follows the same rules as GetBoardClues: an empty name or a board mismatch gives an
		// empty list and false.
		if(boardName != string.Empty)
		{
			string savedBoard = string.Empty;
			if (GetBoardName(out savedBoard) && savedBoard == boardName)
			{
				foundWords = Spitfire.Instance.Persistence.Get<List<string>>(FoundWordsString, foundWords);
			}

			if (foundWords != null && foundWords.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool GetBoardName(out string boardName)
	{
		// A stored empty string reads the same as no name at all.
		boardName = string.Empty;
		boardName = Spitfire.Instance.Persistence.Get<string>(BoardNameString, boardName);
		return boardName != string.Empty;
	}

	public void SaveMuteSetting(bool gameMuted)
	{
		// The write is skipped when the stored value already matches. For example, saving false
		// with nothing stored writes nothing, since the default is false.
		if (GetMuteSetting() != gameMuted)
		{
			Spitfire.Instance.Persistence.Put(MuteString, gameMuted);
		}
	}

	public bool GetMuteSetting()
	{
		return Spitfire.Instance.Persistence.Get<bool>(MuteString, false);
	}

	public void ClearSavedWords()
	{
		// Only found words are cleared, by storing an empty list. The board name and clues are
		// untouched.
		Spitfire.Instance.Persistence.Put(FoundWordsString, new List<string>());
	}
	#endregion // AppData

	#region AnalyticsEvents

	public List<string> GetWordsUsedHints()
	{
		List<string> wordHintsUsed = new List<string>();
		wordHintsUsed = Spitfire.Instance.Persistence.Get<List<string>>(WordsUsedHintsString, wordHintsUsed);
		return wordHintsUsed;
	}

	public void SetWordsUsedHints(string wordUsedHint)
	{
		List<string> wordHintsUsed = GetWordsUsedHints();
		// Words are appended without a duplicate check, so a word hinted twice appears twice.
		wordHintsUsed.Add(wordUsedHint);
		Spitfire.Instance.Persistence.Put(WordsUsedHintsString, wordHintsUsed);
	}

	public void ClearWordsUsedHints()
	{
		// Storing an empty list reads back the same as a missing key, since the getter defaults to
		// an empty list.
		Spitfire.Instance.Persistence.Put(WordsUsedHintsString, new List<string>());
	}

	public List<string> GetWordsUsedVideoHints()
	{
		List<string> wordHintsUsed = new List<string>();
		wordHintsUsed = Spitfire.Instance.Persistence.Get<List<string>>(WordsUsedVideoHintsString, wordHintsUsed);
		return wordHintsUsed;
	}

	public void SetWordsUsedVideoHints(string wordUsedHint)
	{
		// This is the video-hint counterpart; it also keeps duplicates.
		List<string> wordHintsUsed = GetWordsUsedVideoHints();
		wordHintsUsed.Add(wordUsedHint);
		Spitfire.Instance.Persistence.Put(WordsUsedVideoHintsString, wordHintsUsed);
	}

	public void ClearWordsUsedVideoHints()
	{
		Spitfire.Instance.Persistence.Put(WordsUsedVideoHintsString, new List<string>());
	}

	public void SetLevelsSinceInterstitial(int levels)
	{
		// The value is stored as given; counting and resetting are up to the callers.
		Spitfire.Instance.Persistence.Put(LevelsSinceInterstitialString, levels);
	}

	public int GetLevelsSinceInterstitial()
	{
		int levels = 0;
		levels = Spitfire.Instance.Persistence.Get<int>(LevelsSinceInterstitialString, levels);

		return levels;
	}

	public void SetTimeOfInterstitial()
	{
		// The time is stored as local time from DateTime.Now, not UTC.
		System.DateTime time = System.DateTime.Now;
		Spitfire.Instance.Persistence.Put(TimeSinceInterstitialString, time);
	}

	public System.DateTime GetTimeOfInterstitial()
	{
		// With nothing stored the result is the current time, so its difference from now is about
		// zero.
		System.DateTime time = System.DateTime.Now;
		time = Spitfire.Instance.Persistence.Get<System.DateTime>(TimeSinceInterstitialString, time);
		return time;
	}

	public void SaveFirstIAP()
	{
		// This is a one-way flag; no method here sets it back to false.
		Spitfire.Instance.Persistence.Put(FirstIAPString, true);
	}

	public bool BoughtFirstIAP()
	{
		bool didBuyFirstIAP = false; 
		didBuyFirstIAP = Spitfire.Instance.Persistence.Get<bool>(FirstIAPString, didBuyFirstIAP);
		return didBuyFirstIAP;
	}

	public void PlayerReviewedGame()
	{
		Spitfire.Instance.Persistence.Put(PlayerReviewedGameString, true);
	}

	public bool GetPlayerDidReviewGame()
	{
		bool didReview = false;
		didReview = Spitfire.Instance.Persistence.Get<bool>(PlayerReviewedGameString, didReview);
		return didReview;
	}

	public void AskedPlayerToReview(int levelNumber)
	{
		// This stores the level number of the request, not a flag.
		Spitfire.Instance.Persistence.Put(PlayerAskedForReviewLevelString, levelNumber);
	}

	public int GetPlayerAskedToReviewLevelNumber()
	{
		int levelNumber = -10; // Initialized to invalid number
		levelNumber = Spitfire.Instance.Persistence.Get<int>(PlayerAskedForReviewLevelString, levelNumber);

		return levelNumber;
	}

	public void AskedPlayerForNotifications(int levelNumber)
	{
		// As with reviews, this stores the level number at which the player was asked.
		Spitfire.Instance.Persistence.Put(PlayerAskedForNotificationLevelString, levelNumber);
	}

	public int GetPlayerAskedNotificationLevelNumber()
	{
		int levelNumber = -10; // Initialized to invalid number
		levelNumber = Spitfire.Instance.Persistence.Get<int>(PlayerAskedForNotificationLevelString, levelNumber);

		return levelNumber;
	}

	#endregion

	// Version Number
	public string GetVersionNumber()
	{
		string versionNumber = string.Empty;
		// The key is a literal rather than one of the constants above and must match the string in
		// SetVersionNumber.
		versionNumber = Spitfire.Instance.Persistence.Get<string>("VersionNumber", versionNumber);
		return versionNumber;
	}

	public void SetVersionNumber(string version)
	{
		Spitfire.Instance.Persistence.Put("VersionNumber", version);
	}

	public void SaveDifficultySetting(DifficultyEnum difficulty)
	{
		// The choice is stored before it is applied to the board progress manager, so the saved
		// setting is written even if that call fails.
		Spitfire.Instance.Persistence.Put("DifficultySetting", difficulty);
		BoardProgressManager.Instance.SetDifficultyLevels(difficulty);
	}

	public DifficultyEnum GetDifficultySetting()
	{
		// Easy is returned when no difficulty has been stored.
		DifficultyEnum difficulty = DifficultyEnum.Easy;
		difficulty = Spitfire.Instance.Persistence.Get<DifficultyEnum>("DifficultySetting", difficulty);
		return difficulty;
	}

	public bool GetCanPlayVideoAd()
	{
		// Video ads count as allowed until false is stored through SetCanPlayVideoAd.
		bool canPlay = true;
		canPlay = Spitfire.Instance.Persistence.Get<bool>(CanPlayVideoAdString, canPlay);
		return canPlay;
	}

	public void SetCanPlayVideoAd(bool canPlay)
	{
		Spitfire.Instance.Persistence.Put(CanPlayVideoAdString, canPlay);
		Debug.LogFormat("Set can play video ad: {0}", canPlay);
	}
}
