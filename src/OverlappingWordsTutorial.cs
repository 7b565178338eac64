/*
 * Tutorial that, while a banner ad is showing, plays a separate clip rewound to its start at
 * normal speed. Otherwise it uses the base animation.
 */
using ZalviZo;
using UnityEngine;

public class OverlappingWordsTutorial : Tutorial {

	[SerializeField]
	private AnimationClip m_bannerAnimClip;

	protected override void PlayAnim()
	{
		if (AdManager.Instance.BannerShowing)
		{
			if (m_tutorialAnim != null && m_bannerAnimClip != null)
			{
				m_tutorialAnim[m_bannerAnimClip.name].time = 0;
				m_tutorialAnim[m_bannerAnimClip.name].speed = 1f;

				m_tutorialAnim.Play(m_bannerAnimClip.name);
				m_playingAnim = true;
			}
		}
		else
		{
			base.PlayAnim();
		}
	}
}
