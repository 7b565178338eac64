/*
 * Keeps a cached mute flag for one AudioSource. Awake reads the source's starting mute state, and
 * ToggleMuteState flips the source and then re-reads it into the cache.
 */
using ZalviZo;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private AudioSource m_audio;

    private bool m_muted;

    void Awake()
    {
        m_muted = m_audio.mute;
    }

    public bool IsMuted()
    {
        return m_muted;
    }

    public void ToggleMuteState()
    {
        if (m_muted)
        {
            m_audio.mute = false;
            Debug.Log("Unmuting audio");
        }
        else
        {
            m_audio.mute = true;
            Debug.Log("Muting audio");
        }
        m_muted = m_audio.mute;
    }
}
