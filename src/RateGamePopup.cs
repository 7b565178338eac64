using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class RateGamePopup : MonoBehaviour {

	[SerializeField] private RateGameSelectorStar[] m_stars;
	[SerializeField] private Button m_confirmButton;
	[SerializeField] private Button m_dismissButton;
	[SerializeField] private string m_iosAppId;
	[SerializeField] private string m_androidReviewStoreURL;
	private bool m_didRate;
	private int m_starRating;
	[SerializeField] private int m_badRatingThreshold = 2;
	private bool m_badRating = true;

	private void Awake()
	{
		m_confirmButton.gameObject.SetActive(false);

		m_confirmButton.onClick.AddListener(ConfirmRating);
		m_dismissButton.onClick.AddListener(DismissPopup);
	}

	private void OnEnable()
	{
		// The stars clear themselves on enable, so confirm waits for a new pick as well.
		m_confirmButton.gameObject.SetActive(false);
	}

	public void SelectStarRating(int starRating)
	{
		m_starRating = starRating;
		for (int i = 0; i < m_stars.Length; i++)
		{
			// Star i is filled when the rating is above i; for example, a rating of 3 fills
			// indexes 0, 1 and 2.
			bool full = starRating > i;
			m_stars[i].SetFull(full);
		}

		// With the default threshold of 2, ratings of 3 or more go to the store and 1 or 2 go to
		// feedback.
		if (starRating > m_badRatingThreshold)
		{
			m_badRating = false;
		}
		else
		{
			m_badRating = true;
		}

		// Confirm only appears once a star has been picked, so a rating always exists at confirm.
		m_confirmButton.gameObject.SetActive(true);

		Debug.Log("Star Rating = " + starRating);
	}

	private void ConfirmRating()
	{
		// The attribution event fires only for ratings of 4 or 5, apart from the store-or-feedback
		// split.
		if (m_starRating > 3)
		{
			AttributionManager.Instance.PostUniqueEvent("Rated4Or5Stars");
		}

		if (m_badRating)
		{
			Debug.Log("Bad Rating, going to Feedback Form");
			GoToFeedback();
		}
		else
		{
			Debug.Log("Good Rating, going to Store for Review");
			RateGame();
		}
	}

	private void RateGame()
	{
		SaveGameManager.Instance.PlayerReviewedGame();
#if UNITY_IOS
		Application.OpenURL("itms-apps://itunes.apple.com/app/id" + m_iosAppId + "?action=write-review");
#else
		Application.OpenURL(m_androidReviewStoreURL);
#endif
		AnalyticsInterface.Instance.OnRateGame(m_starRating);
		m_didRate = true;
		DismissPopup();
	}

	private void GoToFeedback()
	{
		AnalyticsInterface.Instance.OnRateGame(m_starRating);

		m_didRate = true;
		CustomerServiceEmailManager.Instance.CreateSupportEmailFromRateGamePopup();
		DismissPopup();
	}

	private void DismissPopup()
	{
		ScreenManager.Instance.HidePopupScreen();
	}

}
