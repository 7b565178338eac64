/*
 * Decides, by level number and difficulty, which one-time tutorial to show, and tracks it as the
 * single active tutorial. CheckTutorial sends a level number through a difficulty-specific switch
 * to a Show method; each Show method reads the saved TutorialProgress flags, records its own flag
 * as current, and activates and plays its Tutorial if one is assigned. Several Show methods also
 * hide the objects in m_objectsToDisable while their tutorial runs. HideCurrentTutorial hands the
 * current flag to SaveGameManager, stops the tutorial and re-enables those objects; PauseTutorial
 * does the same teardown without saving.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

/// <summary>
/// Bit flags combined into one saved progress value; every member owns a separate bit, and None is
/// 0x1 rather than 0, so None counts as complete only when that bit is set in the saved value.
/// </summary>
[System.Flags]
public enum TutorialProgress
{
	None = 0x1,
	Onboarding = 0x2,
	ClueOrder = 0x4,
	UseHints = 0x8,
	OverlappingWords = 0x10,
	DiagonalWords = 0x20,
	BackwardWords = 0x40,
	UpwardWords = 0x80,
	SwipeOtherWords = 0x100,
	VideoHint = 0x200,
	BackwardDiagonalWords = 0x400,
	UpBackDiagonalWords = 0x800
}

public class TutorialManager : Singleton<TutorialManager>
{
	/// <summary>
	/// Tutorial objects per step; any may be left unassigned, in which case its Show method still
	/// records the flag but plays nothing.
	/// </summary>
	[SerializeField]
	private Tutorial m_initialOnboarding;
	[SerializeField]
	private Tutorial m_clueOrder;
	[SerializeField]
	private Tutorial m_useHint;
	[SerializeField]
	private Tutorial m_videoHint;
	[SerializeField]
	private Tutorial m_overlappingWords;
	[SerializeField]
	private Tutorial m_diagonalWords;
	[SerializeField]
	private Tutorial m_backwardWords;
	[SerializeField]
	private Tutorial m_upwardWords;
	[SerializeField]
	private Tutorial m_swipeOtherWords;
	[SerializeField]
	private Tutorial m_backwardDiagonalWords;
	[SerializeField]
	private Tutorial m_upBackDiagonalWords;

	/// <summary>
	/// Hidden while the onboarding, overlapping, diagonal, backward, backward-diagonal and upward
	/// tutorials play; HideCurrentTutorial and PauseTutorial turn them back on.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_objectsToDisable;

	/// <summary>
	/// When false, CheckTutorial returns at once and no tutorial is ever selected.
	/// </summary>
	[SerializeField]
	private bool m_tutorialsEnabled = true;

	/// <summary>
	/// Flag of the tutorial last selected; HideCurrentTutorial passes it to the save call, and both
	/// teardown methods reset it to None.
	/// </summary>
	private TutorialProgress m_currentTutorial = TutorialProgress.None;
	/// <summary>
	/// The playing Tutorial or null; HideCurrentTutorial saves progress only when this is set.
	/// </summary>
	private Tutorial m_activeTutorial;

	/// <summary>
	/// Easy-level numbers that trigger each tutorial; as switch case labels they must stay
	/// distinct, except the video-hint value, which is used as a minimum in the default branch.
	/// </summary>
	private const int m_onboardingLevelIndex = 0;
	private const int m_clueOrderLevelIndex = 1;
	private const int m_useHintsLevelIndex = 2;
	private const int m_swipeOtherWordsLevelIndex = 3;
	private const int m_diagonalWordsLevelIndex = 50;
	private const int m_backwardDiagonalsLevelIndex = 64;
	private const int m_overlappingWordsLevelIndex = 9;
	private const int m_videoHintLevelIndex = 6;
	private const int m_backwardWordsLevelIndex = 74;
	private const int m_upwardWordsLevelIndex = 84;
	private const int m_upBackDiagonalWordsLevelIndex = 94;

	/// <summary>
	/// Normal-level table; it has no up-back diagonal entry, so that tutorial is reachable only on
	/// Easy, and level 9 falls to the default branch.
	/// </summary>
	private const int m_onboardingNormalLevelIndex = 0;
	private const int m_clueOrderNormalLevelIndex = 1;
	private const int m_useHintsNormalLevelIndex = 2;
	private const int m_swipeOtherWordsNormalLevelIndex = 3;
	private const int m_diagonalWordsNormalLevelIndex = 4;
	private const int m_backwardDiagonalsNormalLevelIndex = 5;
	private const int m_overlappingWordsNormalLevelIndex = 6;
	private const int m_videoHintNormalLevelIndex = 7;
	private const int m_backwardWordsNormalLevelIndex = 8;
	private const int m_upwardWordsNormalLevelIndex = 10;

	public Tutorial ActiveTutorial
	{
		get
		{
			return m_activeTutorial;
		}
	}

	public TutorialProgress CurrentTutorial
	{
		get
		{
			return m_currentTutorial;
		}
	}

	/// <summary>
	/// Picks the tutorial for a level number; a difficulty other than Easy or Normal matches
	/// neither branch, so Hard shows nothing.
	/// </summary>
	public void CheckTutorial(int levelNumber)
	{
		if(!m_tutorialsEnabled)
			return;

		if(SaveGameManager.Instance.GetDifficultySetting() == DifficultyEnum.Easy)
		{
			switch(levelNumber)
			{
				case m_onboardingLevelIndex:
					ShowInitialOnboarding();
					break;

				case m_clueOrderLevelIndex:
					ShowClueOrder();
					break;

				case m_useHintsLevelIndex:
					ShowUseHints();
					break;
				case m_swipeOtherWordsLevelIndex:
					ShowOtherWords();
					break;

				case m_overlappingWordsLevelIndex:
					ShowOverlappingWords();
					break;

				case m_diagonalWordsLevelIndex:
					ShowDiagonalWords();
					break;

				case m_backwardWordsLevelIndex:
					ShowBackwardWords();
					break;

				case m_upwardWordsLevelIndex:
					ShowUpwardWords();
					break;

				case m_backwardDiagonalsLevelIndex:
					ShowBackwardDiagonalWords();
					break;

				case m_upBackDiagonalWordsLevelIndex:
					ShowUpBackWords();
					break;

				default:
					// Levels without a case of their own may get the video-hint tutorial once a
					// rewarded video is ready: on Easy, level 7 passes since 7 >= 6, level 5 does
					// not, and level 9 never reaches here because it is the overlapping-words
					// case.
					if(!CheckTutorialComplete(TutorialProgress.VideoHint) && levelNumber >= m_videoHintLevelIndex && AdManager.Instance.IsRewardedVideoReady())
					{
							ShowUseVideoHint();
					}
					break;
			}
		}
		else if(SaveGameManager.Instance.GetDifficultySetting() == DifficultyEnum.Normal)
		{
			switch(levelNumber)
			{
				case m_onboardingNormalLevelIndex:
					ShowInitialOnboarding();
					break;

				case m_clueOrderNormalLevelIndex:
					ShowClueOrder();
					break;

				case m_useHintsNormalLevelIndex:
					ShowUseHints();
					break;
				case m_swipeOtherWordsNormalLevelIndex:
					ShowOtherWords();
					break;

				case m_overlappingWordsNormalLevelIndex:
					ShowOverlappingWords();
					break;

				case m_diagonalWordsNormalLevelIndex:
					ShowDiagonalWords();
					break;

				case m_backwardDiagonalsNormalLevelIndex:
					ShowBackwardDiagonalWords();
					break;

				case m_backwardWordsNormalLevelIndex:
					ShowBackwardWords();
					break;

				case m_upwardWordsNormalLevelIndex:
					ShowUpwardWords();
					break;


				// Same rule with the Normal minimum of 7: cases cover 0 to 6, 8 and 10, so the
				// video hint is considered at 7, 9 and from 11 up.
				default:
					// Check if we still need to show that tutorial
					if(!CheckTutorialComplete(TutorialProgress.VideoHint) && levelNumber >= m_videoHintNormalLevelIndex && AdManager.Instance.IsRewardedVideoReady())
					{
							ShowUseVideoHint();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Runs only if the onboarding bit is absent from saved progress. The flag is recorded and the
	/// objects are hidden even when m_initialOnboarding is unassigned, but then no active tutorial
	/// is kept, so HideCurrentTutorial later re-enables the objects without saving the flag.
	/// </summary>
	private void ShowInitialOnboarding()
	{
		if(!CheckTutorialComplete(TutorialProgress.Onboarding))
		{
			m_currentTutorial = TutorialProgress.Onboarding;
			UpdateObjects(false);

			if(m_initialOnboarding != null)
			{
				m_initialOnboarding.gameObject.SetActive(true);
				m_initialOnboarding.PlayTutorial();
				// Kept so HideCurrentTutorial and PauseTutorial know what to stop and deactivate.
				m_activeTutorial = m_initialOnboarding;
			}
		}
	}

	/// <summary>
	/// Same pattern as onboarding, but the objects in m_objectsToDisable stay visible.
	/// </summary>
	private void ShowClueOrder()
	{
		if(!CheckTutorialComplete(TutorialProgress.ClueOrder))
		{
			m_currentTutorial = TutorialProgress.ClueOrder;

			if(m_clueOrder != null)
			{
				m_clueOrder.gameObject.SetActive(true);
				m_clueOrder.PlayTutorial();
				m_activeTutorial = m_clueOrder;
			}
		}
	}

	/// <summary>
	/// Same pattern; the listed objects stay visible during the hint tutorial.
	/// </summary>
	private void ShowUseHints()
	{
		if(!CheckTutorialComplete(TutorialProgress.UseHints))
		{
			m_currentTutorial = TutorialProgress.UseHints;

			if(m_useHint != null)
			{
				m_useHint.gameObject.SetActive(true);
				m_useHint.PlayTutorial();
				m_activeTutorial = m_useHint;
			}
		}
	}

	/// <summary>
	/// Rechecks the saved bit, as its callers in CheckTutorial already do; the listed objects stay
	/// visible.
	/// </summary>
	private void ShowUseVideoHint()
	{
		if(!CheckTutorialComplete(TutorialProgress.VideoHint))
		{
			m_currentTutorial = TutorialProgress.VideoHint;
			if(m_videoHint != null)
			{
				m_videoHint.gameObject.SetActive(true);
				m_videoHint.PlayTutorial();
				m_activeTutorial = m_videoHint;
			}
		}
	}

	/// <summary>
	/// Same pattern as onboarding, including hiding the listed objects.
	/// </summary>
	private void ShowOverlappingWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.OverlappingWords))
		{
			m_currentTutorial = TutorialProgress.OverlappingWords;
			UpdateObjects(false);

			if(m_overlappingWords != null)
			{
				m_overlappingWords.gameObject.SetActive(true);
				m_overlappingWords.PlayTutorial();
				m_activeTutorial = m_overlappingWords;
			}
		}
	}

	private void ShowDiagonalWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.DiagonalWords))
		{
			m_currentTutorial = TutorialProgress.DiagonalWords;
			UpdateObjects(false);

			if(m_diagonalWords != null)
			{
				m_diagonalWords.gameObject.SetActive(true);
				m_diagonalWords.PlayTutorial();
				m_activeTutorial = m_diagonalWords;
			}
		}
	}

	private void ShowBackwardWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.BackwardWords))
		{
			m_currentTutorial = TutorialProgress.BackwardWords;
			UpdateObjects(false);

			if(m_backwardWords != null)
			{
				m_backwardWords.gameObject.SetActive(true);
				m_backwardWords.PlayTutorial();
				m_activeTutorial = m_backwardWords;
			}
		}
	}

	private void ShowBackwardDiagonalWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.BackwardDiagonalWords))
		{
			m_currentTutorial = TutorialProgress.BackwardDiagonalWords;
			UpdateObjects(false);

			if(m_backwardDiagonalWords != null)
			{
				m_backwardDiagonalWords.gameObject.SetActive(true);
				m_backwardDiagonalWords.PlayTutorial();
				m_activeTutorial = m_backwardDiagonalWords;
			}
		}
	}

	private void ShowUpwardWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.UpwardWords))
		{
			m_currentTutorial = TutorialProgress.UpwardWords;
			UpdateObjects(false);

			if(m_upwardWords != null)
			{
				m_upwardWords.gameObject.SetActive(true);
				m_upwardWords.PlayTutorial();
				m_activeTutorial = m_upwardWords;
			}
		}
	}

	/// <summary>
	/// Same pattern; the listed objects stay visible while this tutorial plays.
	/// </summary>
	private void ShowOtherWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.SwipeOtherWords))
		{
			m_currentTutorial = TutorialProgress.SwipeOtherWords;

			if(m_swipeOtherWords != null)
			{
				m_swipeOtherWords.gameObject.SetActive(true);
				m_swipeOtherWords.PlayTutorial();
				m_activeTutorial = m_swipeOtherWords;
			}
		}
	}

	/// <summary>
	/// Same pattern without hiding the listed objects; only the Easy table reaches it, at level 94.
	/// </summary>
	private void ShowUpBackWords()
	{
		if(!CheckTutorialComplete(TutorialProgress.UpBackDiagonalWords))
		{
			m_currentTutorial = TutorialProgress.UpBackDiagonalWords;

			if(m_upBackDiagonalWords != null)
			{
				m_upBackDiagonalWords.gameObject.SetActive(true);
				m_upBackDiagonalWords.PlayTutorial();
				m_activeTutorial = m_upBackDiagonalWords;
			}
		}
	}

	/// <summary>
	/// Ends the active tutorial: saves the current flag, stops and deactivates it, and clears both
	/// fields. The listed objects are re-enabled even when no tutorial was active.
	/// </summary>
	public void HideCurrentTutorial()
	{
		if(ActiveTutorial != null)
		{
			// Must run before m_currentTutorial is reset to None below, because CurrentTutorial
			// reads that field.
			SaveGameManager.Instance.SaveTutorialProgress(CurrentTutorial);
			ActiveTutorial.StopTutorial();
			ActiveTutorial.gameObject.SetActive(false);
			m_activeTutorial = null;
			m_currentTutorial = TutorialProgress.None;
		}

		UpdateObjects(true);
	}

	/// <summary>
	/// Same teardown as HideCurrentTutorial without saving, so CheckTutorialComplete still reports
	/// this tutorial as not done.
	/// </summary>
	public void PauseTutorial()
	{
		if(ActiveTutorial != null)
		{
			ActiveTutorial.StopTutorial();
			ActiveTutorial.gameObject.SetActive(false);
			m_activeTutorial = null;
			m_currentTutorial = TutorialProgress.None;
		}

		UpdateObjects(true);
	}

	/// <summary>
	/// Sets every listed object active or inactive; an unassigned list or a null entry throws.
	/// </summary>
	private void UpdateObjects(bool active)
	{
		for(int i = 0; i < m_objectsToDisable.Count; i++)
		{
			m_objectsToDisable[i].SetActive(active);
		}
	}

	/// <summary>
	/// Complete when all bits of the flag are in saved progress: with progress 0x6 (Onboarding and
	/// ClueOrder), ClueOrder gives 0x6 &amp; 0x4 = 0x4, so true, and UseHints gives 0x6 &amp; 0x8 =
	/// 0, so false.
	/// </summary>
	private bool CheckTutorialComplete(TutorialProgress tutorialToCheck)
	{
		TutorialProgress tutorialProgress = SaveGameManager.Instance.GetTutorialProgress();
		if((tutorialProgress & tutorialToCheck) == tutorialToCheck)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
