/*
 * Plays the coin animation clip from its start in Awake, once when the component is first created.
 */
using UnityEngine;

public class LevelCompleteAnimator : MonoBehaviour {

    [SerializeField]
    private Animation m_coinAnimation;

    [SerializeField]
    private AnimationClip m_coinAnimationClip;

    private void Awake()
    {
        m_coinAnimation.clip = m_coinAnimationClip;
        m_coinAnimation.Rewind();
        m_coinAnimation.Play();
    }
}
