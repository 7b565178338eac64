/*
 * Shows one of two popups by type and remembers it as the active popup. It reports the
 * banner-scale transform that belongs to that popup, or the base screen's when none matches.
 * ClosePopup hides the active popup but keeps the reference, so the banner transform stays on that
 * popup after closing.
 */
using UnityEngine;

public class PopupScreen : UIScreen {

    [SerializeField]
    private GameObject m_rateGamePopup;

	[SerializeField]
	private GameObject m_notificationPopup;

    [SerializeField]
    private RectTransform m_rateGameBannerScaleTransform;

	[SerializeField]
	private RectTransform m_enableNotificationsBannerScaleTransform;

	private GameObject m_activePopup;

    public override RectTransform BannerScaleTransform
    {
        get
        {
            if (m_activePopup == m_rateGamePopup)
            {
                return m_rateGameBannerScaleTransform;
            }
            else if (m_activePopup == m_notificationPopup)
            {
                return m_enableNotificationsBannerScaleTransform;
            }

            return base.BannerScaleTransform;
        }
    }

    public void OpenPopup(PopupType popupType)
    {
        // Any other popup type leaves both popups and the active reference unchanged. Opening the
        // second type does not hide the first, but it does replace the active reference.
        switch (popupType)
        {
            case PopupType.RateGame:
                {
                    m_rateGamePopup.SetActive(true);
                    m_activePopup = m_rateGamePopup;
                }
                break;
			case PopupType.EnableNotifications:
				{
					Debug.Log("Activate notification popup");
					m_notificationPopup.SetActive(true);
					m_activePopup = m_notificationPopup;
				}
				break;
        }
    }

    public void ClosePopup()
    {
        if (m_activePopup != null)
        {
            m_activePopup.SetActive(false);
        }
    }

}
