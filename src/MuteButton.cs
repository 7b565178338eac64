/*
 * Keeps the audio mute state, its saved setting and the button icon in step. On wake it toggles
 * audio once if the saved setting differs from the current audio state. Each press toggles audio,
 * saves the new state, reports it to analytics and refreshes the icon.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{

    [SerializeField]
    private Button m_muteButton;
    [SerializeField]
    private Image m_muteImage;

    [SerializeField]
    private Sprite m_mutedIcon;
    [SerializeField]
    private Sprite m_unMutedIcon;


    private void Awake()
    {
        bool isMusicMuted = AudioManager.Instance.IsMuted();

        // Check saved data for mute setting, change it if need be
        bool isGameMuted = SaveGameManager.Instance.GetMuteSetting();
        // Resolving a mismatch goes through ToggleMute, so it also saves and sends an analytics
        // mute event at startup.
        if (isMusicMuted != isGameMuted)
        {
            ToggleMute();
        }

        // Setup delegate for button toggling mute
        m_muteButton.onClick.AddListener(ToggleMute);
    }

    private void OnEnable()
    {
        SetSprite();
    }

    private void ToggleMute()
    {
        Debug.Log("Toggling mute state");
        AudioManager.Instance.ToggleMuteState();
        bool isNowMuted = AudioManager.Instance.IsMuted();
        SaveGameManager.Instance.SaveMuteSetting(isNowMuted);

        AnalyticsInterface.Instance.MuteButtonPressed(isNowMuted);

        SetSprite();
    }

    private void SetSprite()
    {
        // While audio is not muted, the sprite in m_mutedIcon is shown; while muted, m_unMutedIcon
        // is shown. A missing image or sprite leaves the current sprite in place.
        if (!AudioManager.Instance.IsMuted())
        {
            if (m_muteImage != null && m_mutedIcon != null)
            {
                m_muteImage.sprite = m_mutedIcon;
            }
        }
        else
        {
            if (m_muteImage != null && m_unMutedIcon != null)
            {
                m_muteImage.sprite = m_unMutedIcon;
            }
        }
    }
}
