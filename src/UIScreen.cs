/*
 * Drives one UI screen: it reports its ScreenTypes value, plays optional fade-in and fade-out
 * animations with completion callbacks, and keeps the alpha of a material list in step with one
 * alpha field. The alpha is reset to 0 on enable and copied to every material in Update only when
 * it has changed. Game screens collect materials announced by MaterialEvents.Created, and any
 * screen drops a material on Destroyed. Enabling any screen except the shop asks AdManager to show
 * the banner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static IxvoRa.EventTypes;

public enum ScreenTypes
{
	StartScreen,
	GameScreen,
	LevelCompleteScreen,
	PopupScreen,
	ShopScreen,
	SettingsScreen
}


public class UIScreen : MonoBehaviour, IxvoRa.IGameEventReceiver<MaterialEvents, Material>
{
	public delegate void FadeCallback();

	[SerializeField]
	private ScreenTypes m_screen;

	[SerializeField]
	private List<Material> m_animMaterial;

	/// <summary>
	/// Update copies every change of this value into the alpha of each material in m_animMaterial.
	/// </summary>
	[SerializeField, Range(0.0f, 1.0f)]
	private float m_materialAlpha = 0.0f;

	[SerializeField]
	private Animation m_fadeInAnim;

	[SerializeField]
	private AnimationClip m_fadeInAnimClip;

	[SerializeField]
	private Animation m_fadeOutAnim;

	[SerializeField]
	private AnimationClip m_fadeOutAnimClip;

	[SerializeField]
	private RectTransform m_bannerScaleTransform;

	/// <summary>
	/// Last alpha written, so Update rewrites the materials only when m_materialAlpha differs from
	/// it.
	/// </summary>
	private float m_previousMaterialAlpha = 0.0f;

	public ScreenTypes ScreenType
	{
		get
		{
			return m_screen;
		}
	}

	public virtual RectTransform BannerScaleTransform
	{
		get
		{
			return m_bannerScaleTransform;
		}
	}

	private void Awake()
	{
		IxvoRa.GameEvents.RegisterForEvents(this);
	}

	/// <summary>
	/// Resets both alphas together so Update sees no change until the value moves again.
	/// </summary>
	private void OnEnable()
	{
		m_materialAlpha = 0.0f;
		m_previousMaterialAlpha = 0.0f;
		foreach(Material material in m_animMaterial)
		{
			Color color = material.color;
			color.a = m_materialAlpha;
			material.color = color;
		}

		if(m_screen != ScreenTypes.ShopScreen)
		{
			AdManager.Instance.ShowBanner();
		}
	}

	/// <summary>
	/// Without both an animation and a clip, the callback runs at once, before this method returns.
	/// </summary>
	public void FadeScreenIn(FadeCallback callback = null)
	{
		if(m_fadeInAnim != null && m_fadeInAnimClip != null)
		{
			// Rewinds the clip so a repeated fade plays from its start.
			m_fadeInAnim[m_fadeInAnimClip.name].time = 0.0f;
			m_fadeInAnim.clip = m_fadeInAnimClip;
			m_fadeInAnim.Play();
			StartCoroutine(WaitForAnimToFinish(m_fadeInAnim, callback));
		}
		else
		{
			if(callback != null)
			{
				callback();
			}
		}
	}

	public void FadeScreenOut(FadeCallback callback = null)
	{
		if(m_fadeOutAnim != null && m_fadeOutAnimClip != null)
		{
			m_fadeOutAnim[m_fadeOutAnimClip.name].time = 0.0f;
			m_fadeOutAnim.Play(m_fadeOutAnimClip.name);
			StartCoroutine(WaitForAnimToFinish(m_fadeOutAnim, callback));
		}
		else
		{
			if(callback != null)
			{
				callback();
			}
		}
	}

	/// <summary>
	/// Polls once per frame until the animation stops, then calls back; disabling this GameObject
	/// stops the coroutine, so the callback would not run.
	/// </summary>
	private IEnumerator WaitForAnimToFinish(Animation anim, FadeCallback callback = null)
	{
		while(anim.isPlaying)
		{
			yield return null;
		}
		if(callback != null)
		{
			callback();
		}
	}

	private void Update()
	{
		if(m_materialAlpha != m_previousMaterialAlpha)
		{
			foreach(Material material in m_animMaterial)
			{
				Color color = material.color;
				color.a = m_materialAlpha;
				material.color = color;
			}
			m_previousMaterialAlpha = m_materialAlpha;
		}
	}

	void IxvoRa.IGameEventReceiver<MaterialEvents>.OnEventReceived(MaterialEvents flag) { }
	/// <summary>
	/// Only game screens add created materials, skipping ones already listed; any screen removes a
	/// destroyed material it holds.
	/// </summary>
	void IxvoRa.IGameEventReceiver<MaterialEvents, Material>.OnEventReceived(MaterialEvents flag, Material payload)
	{
		if(flag == MaterialEvents.Created && ScreenType == ScreenTypes.GameScreen)
		{
			if(!m_animMaterial.Contains(payload))
			{
				m_animMaterial.Add(payload);
			}
			else
			{
				Debug.Log("Could not add anim material");
			}
		}
		if(flag == MaterialEvents.Destroyed && m_animMaterial.Contains(payload))
		{
			m_animMaterial.Remove(payload);
		}
	}
}
