using UnityEngine;

/// <summary>
/// One tutorial that TutorialManager shows. Playing it plays its animation clip from the start;
/// CompletionType names the player action that finishes it.
/// </summary>
public class Tutorial : MonoBehaviour
{
	[SerializeField]
	private TutorialCompletionType m_completionType;

	[SerializeField]
	protected Animation m_tutorialAnim;

	[SerializeField]
	protected AnimationClip m_tutorialAnimClip;

	/// <summary>
	/// Set once an animation has been started, so StopTutorial knows there is one to stop.
	/// </summary>
	protected bool m_playingAnim;

	public TutorialCompletionType CompletionType
	{
		get
		{
			return m_completionType;
		}
	}

	public void PlayTutorial()
	{
		PlayAnim();
	}

	public void StopTutorial()
	{
		if (m_playingAnim)
		{
			m_tutorialAnim.Stop();
			m_playingAnim = false;
		}
	}

	/// <summary>
	/// A tutorial without an animation or clip plays nothing.
	/// </summary>
	protected virtual void PlayAnim()
	{
		if (m_tutorialAnim != null && m_tutorialAnimClip != null)
		{
			m_tutorialAnim[m_tutorialAnimClip.name].time = 0;
			m_tutorialAnim[m_tutorialAnimClip.name].speed = 1f;

			m_tutorialAnim.Play(m_tutorialAnimClip.name);
			m_playingAnim = true;
		}
	}
}
