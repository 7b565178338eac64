/*
 * One clickable star that sends its configured index to the rate popup as the rating and shows its
 * on or off object. It listens for clicks only while enabled and resets to empty each time it is
 * enabled. The index is used directly as the rating, so it is 1-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGameSelectorStar : MonoBehaviour {

	[SerializeField] private Button m_UiItem;
	[SerializeField] private GameObject m_starOn;
	[SerializeField] private GameObject m_starOff;
	[SerializeField] private int m_starIndex;
	[SerializeField] private RateGamePopup m_rateGamePopUp;

	private void OnEnable()
	{
		m_UiItem.onClick.AddListener(OnClick);
		SetFull(false);
	}

	private void OnDisable()
	{
		m_UiItem.onClick.RemoveListener(OnClick);
	}

	private void OnClick()
	{
		m_rateGamePopUp.SelectStarRating(m_starIndex);
	}

	public void SetFull(bool full)
	{
		m_starOn.SetActive(full);
		m_starOff.SetActive(!full);
	}
}
