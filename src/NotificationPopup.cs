/*
 * Popup with two buttons: confirm enables notifications and then hides the popup screen; dismiss
 * only hides the popup screen.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MonoBehaviour {
	[SerializeField] private Button m_confirmButton;
	[SerializeField] private Button m_dismissButton;

	private void Awake()
	{
		m_confirmButton.onClick.AddListener(ConfirmNotifications);
		m_dismissButton.onClick.AddListener(DismissPopup);
	}

	private void ConfirmNotifications()
	{
		NotificationManager.Instance.EnableNotifications();
		DismissPopup();
	}

	private void DismissPopup()
	{
		ScreenManager.Instance.HidePopupScreen();
	}
}
