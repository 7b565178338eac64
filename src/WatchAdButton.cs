/*
 * Shows a rewarded-video button only while an ad is ready and the saved setting allows one,
 * rechecking every frame. A click asks AdManager to try showing the rewarded video.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

public class WatchAdButton : MonoBehaviour
{

	[SerializeField]
	private Button m_watchAdButton;

	private bool m_canPlayAd = true;

	public bool CanPlayAd
	{
		get
		{
			return m_canPlayAd;
		}
		set
		{
			m_canPlayAd = value;
		}

	}

	private void Awake()
	{
		m_watchAdButton.onClick.AddListener(() => WatchAd());
	}

	private void OnEnable()
	{
		if(!AdManager.Instance.IsRewardedVideoReady())
		{
			m_watchAdButton.gameObject.SetActive(false);
		}

		// Read once per enable; later changes arrive only through the CanPlayAd setter.
		CanPlayAd = SaveGameManager.Instance.GetCanPlayVideoAd();
	}

	private void Update()
	{
		// Turns the button on only when it is off, and off only when it is on, avoiding repeated
		// SetActive calls.
		if(AdManager.Instance.IsRewardedVideoReady() && !m_watchAdButton.gameObject.activeSelf && CanPlayAd)
		{
			m_watchAdButton.gameObject.SetActive(true);
		}
		else if(!AdManager.Instance.IsRewardedVideoReady() || !CanPlayAd)
		{
			if(m_watchAdButton.gameObject.activeSelf)
			{
				m_watchAdButton.gameObject.SetActive(false);
			}
		}
	}

	private void WatchAd()
	{
		AdManager.Instance.TryToShowRewardedVideo();
	}

}
