using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

/// <summary>
/// This class is used to manage all the coin functionality of the app for the user
/// </summary>
public class CoinManager : Singleton<CoinManager>
{
	#region PrivateVariables
	[SerializeField]
    List<Text> m_coinText;
    [SerializeField]
    int m_levelCompleteReward;
    [SerializeField]
    Animation m_wordCoinRewardAnimation;
    [SerializeField]
    AnimationClip m_wordCoinRewardAnimClip;

    TorroVel.CommerceWallet m_coinWallet;
    /// <summary>
    /// Starting balance, used only when no balance has been saved.
    /// </summary>
    int m_coinBalance = 50;
	#endregion

	#region PublicVariables
	#endregion

	#region PrivateMethods
	private void Awake()
    {
        int savedValue = SaveGameManager.Instance.GetCoinBalance();

        // A saved value of -1 means no balance was saved yet, so the default is saved.
        if (savedValue > -1)
        {
            m_coinBalance = savedValue;
        }
        else
        {
            SaveGameManager.Instance.SaveCoinBalance(m_coinBalance);
        }       

        UpdateCoinText(m_coinBalance);
    }

    public int CoinBalance
    {
        get
        {
            return m_coinBalance;
        }
    }
    
    /// <summary>
    /// Returns true if they can afford the purchase and deducts the amount they must purchase
    /// Returns false if they cannot afford it
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    public bool SpendCoins(int amount)
    {
        // Spending exactly the balance is allowed and leaves zero.
        if (m_coinBalance >= amount)
        {
            // The animation starts before the field changes, so it counts from the old balance.
            StartCoroutine(AnimateCoinBalance(m_coinBalance, m_coinBalance - amount));
            m_coinBalance -= amount;
            SaveGameManager.Instance.SaveCoinBalance(m_coinBalance);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Awards user with amount of coins passed through
    /// </summary>
    /// <param name="amount"></param>
    public void AddCoins(int amount)
    {
        StartCoroutine(AnimateCoinBalance(m_coinBalance, m_coinBalance + amount));
        m_coinBalance += amount;
        SaveGameManager.Instance.SaveCoinBalance(m_coinBalance);
    }

    void UpdateCoinText(int currentBalance)
    {
        for (int i = 0; i < m_coinText.Count; i++)
        {
            m_coinText[i].text = currentBalance.ToString();
        }
    }

    /// <summary>
    /// Awards user with coins when any level is completed
    /// </summary>
    public void AwardLevelCompleteCoins()
    {
        AddCoins(m_levelCompleteReward);
    }

    /// <summary>
    /// Sets the coin balance to the given value and updates the coin text
    /// </summary>
    public void UpdateCoinBalance(int balance)
    {
        // An unchanged balance skips the animation and the save.
        if (balance == m_coinBalance)
        {
            return;
        }

        StartCoroutine(AnimateCoinBalance(m_coinBalance, balance));
        m_coinBalance = balance;
        SaveGameManager.Instance.SaveCoinBalance(m_coinBalance);
    }
	#endregion

	#region CoroutineMethods
	/// <summary>
	/// Counts the displayed value toward newBalance over 0.25 seconds. Lerp clamps progress at 1,
	/// so the loop always reaches newBalance and ends. The int cast truncates: 100 to 50 at
	/// progress 0.5 shows 75.
	/// </summary>
	IEnumerator AnimateCoinBalance(int initialBalance, int newBalance)
	{
		float timer = 0f;
		float time = 0.25f; //Time to lerp the balance to the new balance

		int currentBalance = initialBalance;

		while (newBalance != currentBalance)
		{
			timer += Time.deltaTime;
			float progress = timer / time; //Between 0 and 1

			currentBalance = (int)Mathf.Lerp(initialBalance, newBalance, progress);
			UpdateCoinText(currentBalance);

			yield return null;
		}
	}

	public void PlayWordCoinRewardAnim()
	{
		// Rewinds the clip so it restarts even while already playing.
		m_wordCoinRewardAnimation[m_wordCoinRewardAnimClip.name].time = 0.0f;
		m_wordCoinRewardAnimation[m_wordCoinRewardAnimClip.name].speed = 1.0f;
		m_wordCoinRewardAnimation.Play(m_wordCoinRewardAnimClip.name);
	}
	#endregion
}
