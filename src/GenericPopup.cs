/*
 * Closes the popup when its button is pressed; first hides the active tutorial if that tutorial
 * completes on closing a popup.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenericPopup : MonoBehaviour
{
    [SerializeField]
    private Button m_closeButton;

    private void Awake()
    {
        m_closeButton.onClick.AddListener(ClosePopup);
    }

    private void ClosePopup()
    {
        // Checks for null first, since there may be no active tutorial.
        if(TutorialManager.Instance.ActiveTutorial != null && 
            TutorialManager.Instance.ActiveTutorial.CompletionType == TutorialCompletionType.ClosePopup)
        {
            TutorialManager.Instance.HideCurrentTutorial();
        }

        ScreenManager.Instance.HidePopupScreen();
    }
}
