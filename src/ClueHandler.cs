using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

/// <summary>
/// This class is a Singleton which manage showing and updating of clues
/// </summary>
public class ClueHandler : Singleton<ClueHandler>
{
    #region PrivateVariables
	/// <summary>
	/// Shows how many words of the board have been found.
	/// </summary>
	[SerializeField]
    Text m_cluesFoundText;
    [SerializeField]
    Text m_cluesToFindText;

    [SerializeField]
    Button m_nextButton;
    [SerializeField]
    Button m_previousButton;
    [SerializeField]
    Text m_clueText;
	[SerializeField]
	Animation m_clueAnimation;
	[SerializeField]
	AnimationClip m_clueLeftInAnimClip;
	[SerializeField]
	AnimationClip m_clueRightInAnimClip;
	[SerializeField]
	AnimationClip m_clueLeftOutAnimClip;
	[SerializeField]
	AnimationClip m_clueRightOutAnimClip;
	[SerializeField]
	Animation m_clueFoundAnimation;
	[SerializeField]
	AnimationClip m_clueFoundAnimClip;

	/// <summary>
	/// Kept so a running clue swap can be stopped before a new one starts.
	/// </summary>
	IEnumerator m_newClueRoutine;
	IEnumerator m_clueFoundRoutine;

	/// <summary>
	/// Only words not yet found when the board was loaded, in the dictionary's enumeration order;
	/// the clue index points into this list.
	/// </summary>
	List<string> m_boardWords = new List<string>();
	/// <summary>
	/// Holds the caller's list itself, not a copy.
	/// </summary>
	List<string> m_foundWords = new List<string>();

	Dictionary<string, string> m_wordAndCluesDictionary = new Dictionary<string, string>();
	string m_currentBoardName;
    int m_clueIndex = 0;
    #endregion

	#region PublicVariables

	#endregion

	#region PrivateMethods
	private void Awake()
	{
		m_nextButton.onClick.AddListener(NextClueButtonClick);
		m_previousButton.onClick.AddListener(PreviousClueButtonClick);
    }

	private void OnEnable()
	{
		ResetClueAnsweredAnim();
	}

	/// <summary>
	/// Advances one slot with wraparound and shows it. A found word is shown as the word itself, an
	/// unfound one as its clue. Throws on an empty board word list.
	/// </summary>
	void NextClue(bool animateClue = true)
	{
		m_clueIndex++;

		if (m_clueIndex >= m_boardWords.Count)
		{
			m_clueIndex = 0;
		}

		string clue = string.Empty;

		if (m_foundWords.Contains(m_boardWords[m_clueIndex]))
		{
			clue = m_boardWords[m_clueIndex];
		}
		else
		{
			clue = m_wordAndCluesDictionary[m_boardWords[m_clueIndex]];
		}

		if (animateClue)
		{
			if (m_newClueRoutine != null)
			{
				StopCoroutine(m_newClueRoutine);
				m_newClueRoutine = null;
			}

			m_newClueRoutine = PlayClueAnim(true, clue.ToUpper());
			StartCoroutine(m_newClueRoutine);
		}
		else
		{
			m_clueText.text = clue.ToUpper();
		}
	}

	void NextClueButtonClick()
	{
        if (TutorialManager.Instance.ActiveTutorial != null && TutorialManager.Instance.ActiveTutorial.CompletionType == TutorialCompletionType.OtherClue)
		{
            TutorialManager.Instance.HideCurrentTutorial();
		}

		NextUnfoundWordClue();
	}

	void PreviousClueButtonClick()
	{
        if (TutorialManager.Instance.ActiveTutorial != null && TutorialManager.Instance.ActiveTutorial.CompletionType == TutorialCompletionType.OtherClue)
		{
            TutorialManager.Instance.HideCurrentTutorial();
		}

		PreviousUnfoundWordClue();
	}

	/// <summary>
	/// Gets the index of the next clue for a word which has not been found
	/// </summary>
	void NextUnfoundWordClue(bool animateClue = true)
	{
		m_clueIndex++;

		if (m_clueIndex >= m_boardWords.Count)
		{
			m_clueIndex = 0;
		}

		// Stops after Count steps, so when every word is found the loop ends instead of spinning.
		for (int i = 0; m_foundWords.Contains(m_boardWords[m_clueIndex]) && i < m_boardWords.Count; i++)
		{
			m_clueIndex++;

			if (m_clueIndex >= m_boardWords.Count)
			{
				m_clueIndex = 0;
			}
		}

		// Undo one step so NextClue lands back on the unfound word. Example: with 4 words and
		// index 3, the scan wraps to 0 and this step moves it back to 3.
		m_clueIndex--;
		if (m_clueIndex < 0)
		{
			m_clueIndex = m_boardWords.Count - 1;
		}

		NextClue(animateClue);
	}

	/// <summary>
	/// Gets the index of the previous clue for a word which has not been found
	/// </summary>
	void PreviousUnfoundWordClue()
	{
		m_clueIndex--;
		if (m_clueIndex < 0)
		{
			m_clueIndex = m_boardWords.Count - 1;
		}

		for (int i = 0; m_foundWords.Contains(m_boardWords[m_clueIndex]) && i < m_boardWords.Count; i++)
		{
			m_clueIndex--;
			if (m_clueIndex < 0)
			{
				m_clueIndex = m_boardWords.Count - 1;
			}
		}

		m_clueIndex++;
		if (m_clueIndex >= m_boardWords.Count)
		{
			m_clueIndex = 0;
		}

		PreviousClue();
	}

	void PreviousClue()
	{
		m_clueIndex--;
		if (m_clueIndex < 0)
		{
			m_clueIndex = m_boardWords.Count - 1;
		}

		string clue = string.Empty;
		if(m_foundWords.Contains(m_boardWords[m_clueIndex]))
		{
			clue = m_boardWords[m_clueIndex];
		}
		else
		{
			clue = m_wordAndCluesDictionary[m_boardWords[m_clueIndex]];
		}

		if (m_newClueRoutine != null)
		{
			StopCoroutine(m_newClueRoutine);
			m_newClueRoutine = null;
		}

		m_newClueRoutine = PlayClueAnim(false, clue.ToUpper());
		StartCoroutine(m_newClueRoutine);
	}

	/// <summary>
	/// Updates the clues found text and updates the clues if the player has found the last clue.
	/// </summary>
	/// <param name="foundWords">Found words.</param>
	/// <param name="ignoreAnim">If set to <c>true</c> ignore anim.</param>
	public void UpdateCluesFoundText(List<string> foundWords, bool ignoreAnim = false) 
    {
        m_cluesFoundText.text = foundWords.Count.ToString();

        m_foundWords = foundWords;

        if(m_boardWords.Count <= m_clueIndex && m_boardWords.Count > 0)
        {
            m_clueIndex = m_boardWords.Count - 1;
        }

		if (m_foundWords.Count > 0)
		{
			// Needs a non-empty m_boardWords, or indexing throws.
			if (m_boardWords[m_clueIndex] == m_foundWords[foundWords.Count - 1])
			{
				if(!ignoreAnim)
				{
					if (m_clueFoundRoutine != null)
					{
						StopCoroutine(m_clueFoundRoutine);
						m_clueFoundRoutine = null;
					}

					m_clueFoundRoutine = PlayClueAnsweredAnim();

					if(gameObject.activeInHierarchy)
					{
						StartCoroutine(m_clueFoundRoutine);
					}
					else
					{
						// The coroutine can't run on an inactive object, so the clue advances at
						// once without animation.
						NextUnfoundWordClue(false);
					}
				}
				else
				{
					NextUnfoundWordClue(false);
				}
			}
			else if (m_clueText.text != m_wordAndCluesDictionary[m_boardWords[m_clueIndex]])
			{
				if (gameObject.activeInHierarchy)
				{
					if(!ignoreAnim)
					{
						if (m_clueFoundRoutine != null)
						{
							StopCoroutine(m_clueFoundRoutine);
							m_clueFoundRoutine = null;
						}

						m_clueFoundRoutine = PlayClueAnsweredAnim(m_wordAndCluesDictionary[m_boardWords[m_clueIndex]].ToUpper());
						StartCoroutine(m_clueFoundRoutine);
					}
					else
					{
						NextUnfoundWordClue(false);
					}
				}
				else
				{
					m_clueText.text = m_wordAndCluesDictionary[m_boardWords[m_clueIndex]].ToUpper();
				}
			}
		}
		else
		{
			// No words found yet, so the display restarts at the first clue.
			m_clueIndex = 0;
			m_clueText.text = m_wordAndCluesDictionary[m_boardWords[m_clueIndex]].ToUpper();
		}
    }

	/// <summary>
	/// Updates the clues and sets the starting clue and word.
	/// </summary>
	/// <param name="wordsAndCluesDictionary">Words and clues dictionary.</param>
	/// <param name="boardName">Board name.</param>
	/// <param name="saveClues">If set to <c>true</c> save clues.</param>
	/// <param name="boardWords">Board words.</param>
	public void UpdateClues(Dictionary<string, string> wordsAndCluesDictionary, string boardName, bool saveClues, List<string> boardWords)
	{
        ShowHideClues(true);

		//Create a copy of the dictionary as we will remove items from the passed through dictionary which the UI should not manage
		m_wordAndCluesDictionary = new Dictionary<string, string>(wordsAndCluesDictionary);
		m_currentBoardName = boardName;
		m_boardWords = new List<string>();
		List<string> foundWords = new List<string>();

		// Found words come from the save data, not from the given dictionary.
		SaveGameManager.Instance.GetWordsFound(m_currentBoardName, out foundWords);

		for (int i = 0; i < foundWords.Count; i++)
		{
			if(m_wordAndCluesDictionary.ContainsKey(foundWords[i]))
			{
				m_wordAndCluesDictionary.Remove(foundWords[i]);
			}
		}

		foreach (KeyValuePair<string, string> keyValue in m_wordAndCluesDictionary)
		{
			if (foundWords.Contains(keyValue.Key))
			{
				continue;
			}

			m_boardWords.Add(keyValue.Key);
		}

		// A call that doesn't save also skips the found animation.
		UpdateCluesFoundText(foundWords, !saveClues);
        // Uses the count of the list passed in, so it includes words already found.
        m_cluesToFindText.text = "/" + boardWords.Count;

		m_clueIndex = 0;
        m_clueText.text = m_wordAndCluesDictionary[m_boardWords[0]].ToUpper();
		
		if(saveClues)
		{
			SaveGameManager.Instance.SaveBoardClues(m_currentBoardName, m_wordAndCluesDictionary);
		}
    }

    /// <summary>
    /// Updates the clue text ignoring the game flow
    /// </summary>
    /// <param name="text"></param>
    public void UpdateClueText(string text)
    {
        m_clueText.text = text.ToUpper();
    }

    public void ShowCurrentClue()
    {
        m_clueText.text = (m_wordAndCluesDictionary[m_boardWords[m_clueIndex]]).ToUpper();
    }

    /// <summary>
    /// Used to determine whether there are no blanks in the current clue, as to when the player should no longer be able to receive clue help
    /// </summary>
    /// <returns></returns>
    public bool AllLettersOfClueShown()
    {
        string currentWordClue = (m_wordAndCluesDictionary[m_boardWords[m_clueIndex]]).ToUpper();

        if (currentWordClue.Contains('_'))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the current word itself in upper case, not its clue. Returns an empty string when
    /// there are no words.
    /// </summary>
    public string GetCurrentWord()
    {
        string currentWord = string.Empty;

        if (m_boardWords.Count > m_clueIndex)
        {
            currentWord = (m_boardWords[m_clueIndex]).ToUpper();
        }
        else if (m_boardWords.Count > 0)
        {
            // The index is past the list, so the clues are rebuilt from the current state without
            // saving. UpdateClues copies the dictionary first, so passing its own field is fine.
            UpdateClues(m_wordAndCluesDictionary, m_currentBoardName, false, m_boardWords);

            if(m_boardWords.Count > m_clueIndex)
            {
                currentWord = (m_boardWords[m_clueIndex]).ToUpper();
            }
            else if(m_boardWords.Count > 0)
            {
                currentWord = (m_boardWords[0]).ToUpper();
            }
        }

        return currentWord;
    }

    /// <summary>
    /// This is used to help a user when all letters for the word are wrong, so this provides them with the oppurtunity to continue without having to replace all letters
    /// </summary>
    public bool AddLetterToClue(bool ignoreFirstAndLast)
    {
        string currentWordClue = (m_wordAndCluesDictionary[m_boardWords[m_clueIndex]]).ToUpper();
        string currentWord = (m_boardWords[m_clueIndex]).ToUpper();

        List<int> allBlanks = GetAllIndexOf(currentWordClue, '_');

        if(ignoreFirstAndLast)
        {
            // With more than one blank and a blank at either end, the end blanks are removed from
            // the picks. A single blank is always kept.
            if (allBlanks.Count > 2 && allBlanks.Contains(0) && allBlanks.Contains((currentWord.Length * 2) - 2) || allBlanks.Count > 1 && (allBlanks.Contains(0) || allBlanks.Contains((currentWord.Length * 2) - 2)))
            {
                if (allBlanks.Contains(0))
                {
                    allBlanks.Remove(0);
                }

                if (allBlanks.Contains((currentWord.Length * 2) - 2))
                {
                    allBlanks.Remove((currentWord.Length * 2) - 2);
                }
            }
        }

        if (allBlanks.Count > 0)
        {
            // The upper bound is exclusive for ints, so every blank can be picked.
            int index = UnityEngine.Random.Range(0, allBlanks.Count);
            index = allBlanks[index];

            char currentWordChar = currentWord[index / 2];

            char[] clueChars = currentWordClue.ToCharArray();
            clueChars[index] = currentWordChar;

            string result = new string(clueChars);

            result = result.ToUpper();

            // Saves and redraws only when a letter actually changed.
            if (result != currentWordClue)
            {
                m_wordAndCluesDictionary[m_boardWords[m_clueIndex]] = result;
                ShowCurrentClue();
                SaveGameManager.Instance.SaveBoardClues(m_currentBoardName, m_wordAndCluesDictionary);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resulting list doesn't include the length of the string.
    /// So the range goes from 0 to wordToSearch.Length - 1;
    /// </summary>
    /// <param name="wordToSearch"></param>
    /// <param name="charToMatch"></param>
    /// <returns></returns>
    List<int> GetAllIndexOf(string wordToSearch, char charToMatch)
    {
        List<int> results = new List<int>();

        for (int i = 0; i < wordToSearch.Length; i++)
        {
            if (wordToSearch[i] == charToMatch)
            {
                results.Add(i);
            }
        }

        return results;
    }

	/// <summary>
	/// Shows or hides the clues.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
    public void ShowHideClues(bool show)
    {
        m_clueText.gameObject.SetActive(show);
    }
	#endregion

	#region CoroutineMethods
	/// <summary>
	/// Plays the new clue animation and has a timed delay to support switching the clues half way through the animation
	/// </summary>
	/// <returns>The clue anim coroutine.</returns>
	/// <param name="textToSet">Text to set.</param>
	IEnumerator PlayClueAnim(bool nextClue, string textToSet)
	{
		if (nextClue)
		{
			if (m_clueAnimation != null && m_clueRightOutAnimClip != null)
			{
				m_clueAnimation[m_clueRightOutAnimClip.name].time = 0.0f;
				m_clueAnimation[m_clueRightOutAnimClip.name].speed = 1.0f;
				m_clueAnimation.Play(m_clueRightOutAnimClip.name);
			}
		}
		else
		{
			if (m_clueAnimation != null && m_clueLeftOutAnimClip != null)
			{
				m_clueAnimation[m_clueLeftOutAnimClip.name].time = 0.0f;
				m_clueAnimation[m_clueLeftOutAnimClip.name].speed = 1.0f;
				m_clueAnimation.Play(m_clueLeftOutAnimClip.name);
			}
		}

		if(m_clueLeftOutAnimClip != null)
		{
			// Both directions wait for the left-out clip's length.
			yield return new WaitForSeconds(m_clueLeftOutAnimClip.length);
		}

		m_clueText.text = textToSet;

		if (nextClue)
		{
			if (m_clueAnimation != null && m_clueLeftInAnimClip != null)
			{
				m_clueAnimation[m_clueLeftInAnimClip.name].time = 0.0f;
				m_clueAnimation[m_clueLeftInAnimClip.name].speed = 1.0f;
				m_clueAnimation.Play(m_clueLeftInAnimClip.name);
			}
		}
		else
		{
			if (m_clueAnimation != null && m_clueRightInAnimClip != null)
			{
				m_clueAnimation[m_clueRightInAnimClip.name].time = 0.0f;
				m_clueAnimation[m_clueRightInAnimClip.name].speed = 1.0f;
				m_clueAnimation.Play(m_clueRightInAnimClip.name);
			}
		}
	}

	/// <summary>
	/// This sets the animation so the clue is reset on enable (if its not animating) - 
	/// should correct issues with reading the clue on completion of a board
	/// </summary>
	void ResetClueAnsweredAnim()
	{
		m_clueFoundAnimation.clip = m_clueFoundAnimClip;
		m_clueFoundAnimation.clip.SampleAnimation(m_clueFoundAnimation.gameObject, m_clueFoundAnimClip.length);
	}

	/// <summary>
	/// Only whether clueText is empty matters. Empty means advance to the next unfound clue;
	/// otherwise the current clue is shown again. If the animation or clip is missing, nothing
	/// happens, not even the advance.
	/// </summary>
	IEnumerator PlayClueAnsweredAnim(string clueText = "")
	{
		if (m_clueFoundAnimation != null && m_clueFoundAnimClip != null)
		{
			m_clueFoundAnimation[m_clueFoundAnimClip.name].time = 0.0f;
			m_clueFoundAnimation[m_clueFoundAnimClip.name].speed = 1.0f;
			m_clueFoundAnimation.Play(m_clueFoundAnimClip.name);

			// The clue changes a sixth of the way into the clip, while it is still hidden.
			yield return new WaitForSeconds(m_clueFoundAnimClip.length / 6.0f);

			if (clueText == string.Empty)
			{
				NextUnfoundWordClue(false);
			}
			else
			{
				m_clueText.text = m_wordAndCluesDictionary[m_boardWords[m_clueIndex]].ToUpper();
			}
		}
	}
	#endregion
}
