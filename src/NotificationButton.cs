/*
 * Toggles notifications from a button and shows an icon matching NotificationManager's enabled
 * state. The icon is refreshed on wake, on enable, right after each toggle and again two seconds
 * later.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class NotificationButton : MonoBehaviour {
	[SerializeField] private Button m_notificationButton;
	[SerializeField] private Image m_notificationImage;

	[SerializeField] private Sprite m_enabledIcon;
	[SerializeField] private Sprite m_disabledIcon;

	private void Awake()
	{
		SetSprite();
		m_notificationButton.onClick.AddListener(ToggleNotifications);
	}

	private void OnEnable()
	{
		SetSprite();
	}

	private void ToggleNotifications()
	{
		if (NotificationManager.Instance.GetHasEnabledNotifications())
		{
			NotificationManager.Instance.DisableNotifications();
		}
		else
		{
			NotificationManager.Instance.EnableNotifications();
		}

		SetSprite();
		// The delayed refresh shows whatever state the manager reports two seconds on. Invoke
		// looks up SetSprite by its name string, so renaming the method breaks this call without a
		// compile error.
		Invoke("SetSprite", 2.0f);
	}

	private void SetSprite()
	{
		if (NotificationManager.Instance.GetHasEnabledNotifications())
		{
			if (m_enabledIcon !=null && m_notificationImage !=null)
			{
				m_notificationImage.sprite = m_enabledIcon;
			}
		}
		else
		{
			if(m_disabledIcon != null && m_notificationImage !=null)
			{
				m_notificationImage.sprite = m_disabledIcon;
			}
		}
	}
}
