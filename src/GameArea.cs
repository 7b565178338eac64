/*
 * Slides a UI panel between three vertical positions: zero, below by its own height, or raised by
 * the height of m_ImageRect. SetState snaps to a position at once. Hide, Show and Full animate
 * there, each stopping the previous move in m_Routine first. m_State records the target as soon as
 * a move starts, so calls made during the move are checked against where it is heading. Awake must
 * run first, since it caches the RectTransform and the offset.
 */
using System;
using UnityEngine;

public class GameArea : MonoBehaviour
{
	[SerializeField] private RectTransform m_ImageRect;
	[SerializeField] private CanvasGroup m_Group;
	
	private RectTransform m_Transform;

	private int m_Offset = 0;
	private State m_State = State.Default;
	
	private Coroutine m_Routine;


	public void SetState(State state)
	{
		if (m_State == state) return;
		
		m_State = state;
		switch (state)
		{
			case State.Default: m_Transform.anchoredPosition = Vector2.zero; break;
			case State.Hidden: m_Transform.anchoredPosition = new Vector2(0f, -m_Transform.rect.height); break;
			case State.Fullscreen: m_Transform.anchoredPosition = new Vector2(0f, m_Offset); break;
		}
	}
	

	public void Hide(float duration = 1f)
	{
		if (m_State == State.Hidden) return;
		
		m_State = State.Hidden;
		Vector2 target = new Vector2(0f, -m_Transform.rect.height);
		
		Easing.Stop(m_Routine);
		m_Routine = Easing.EaseVector(m_Transform.anchoredPosition, target, duration, Ease.QuadInOut, (t => m_Transform.anchoredPosition = t));
	}
	
	public void Show(float duration = 1f, Action complete = null)
	{
		if (m_State == State.Default)
		{
			complete?.Invoke();
			return;
		}
		
		m_State = State.Default;
		Vector2 initial = m_Transform.anchoredPosition;
		Vector2 target = Vector2.zero;
		
		Easing.Stop(m_Routine);
		// Eases a plain 0..duration value linearly and applies QuadInOut itself, between the start
		// position it captured and the target, so the completion callback can be attached.
		m_Routine = Easing.EaseValue(0, duration, duration, Ease.Linear, (t => m_Transform.anchoredPosition = Vector2.Lerp(initial, target, Easing.QuadInOut(t, duration))), complete);
	}
	
	public void Full(float duration = 1f, Action complete = null)
	{
		if (m_State == State.Fullscreen)
		{
			complete?.Invoke();
			return;
		}
		
		m_State = State.Fullscreen;
		Vector2 initial = m_Transform.anchoredPosition;
		Vector2 target = new Vector2(0f, m_Offset);
		
		Easing.Stop(m_Routine);
		m_Routine = Easing.EaseValue(0, duration, duration, Ease.Linear, (t => m_Transform.anchoredPosition = Vector2.Lerp(initial, target, Easing.QuadInOut(t, duration))), complete);
	}


	private void Awake()
	{
		m_Transform = transform as RectTransform;
		m_Offset = Mathf.FloorToInt(m_ImageRect.rect.height);
	}
	
	
	public enum State
	{
		Default,
		Hidden,
		Fullscreen
	}
}
