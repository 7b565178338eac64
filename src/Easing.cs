/*
 * Runs timed interpolations as coroutines on one shared hidden MonoBehaviour and supplies the
 * easing curves that shape them. Each EaseValue or EaseVector call first makes sure the host
 * exists through CheckInstance. It then starts a routine on that host. Every frame the routine
 * advances a timer by Time.deltaTime, turns the timer into a weight with the curve picked by
 * GetEasingFunction, and passes the unclamped lerp from start to end to OnUpdate. The returned
 * Coroutine handle can be passed to Stop to cancel the ease. Destroying the host ends every
 * running ease.
 */
using System;
using System.Collections;
using UnityEngine;

public class Easing : MonoBehaviour
{
	#region Singleton

	/// <summary>
	/// Created on demand by CheckInstance. Unity's overloaded == reports a destroyed host as null,
	/// so after the host is destroyed the next call builds a new one.
	/// </summary>
	private static Easing instance;

	#endregion


	#region Easing Methods
    
    // Values

	public static Coroutine EaseValue(float start, float end, float duration, Ease function, Action<float> OnUpdate, Action OnComplete = null)
	{
		// The coroutine runs on the shared host, not on the caller, so destroying the caller does
		// not stop it; keep the returned handle and pass it to Stop.
		CheckInstance();
		return instance.StartCoroutine(instance.EaseValueRoutine(start, end, duration, function, OnUpdate, OnComplete));
	}
	
	// Vectors

	public static Coroutine EaseVector(Vector2 start, Vector2 end, float duration, Ease function, Action<Vector2> OnUpdate, Action OnComplete = null)
	{
		// The vector overloads use the same timing as EaseValue and differ only in which
		// LerpUnclamped they apply.
		CheckInstance();
		return instance.StartCoroutine(instance.EaseVectorRoutine(start, end, duration, function, OnUpdate, OnComplete));
	}

	public static Coroutine EaseVector(Vector3 start, Vector3 end, float duration, Ease function, Action<Vector3> OnUpdate, Action OnComplete = null)
	{
		CheckInstance();
		return instance.StartCoroutine(instance.EaseVectorRoutine(start, end, duration, function, OnUpdate, OnComplete));
	}

	public static Coroutine EaseVector(Vector4 start, Vector4 end, float duration, Ease function, Action<Vector4> OnUpdate, Action OnComplete = null)
	{
		CheckInstance();
		return instance.StartCoroutine(instance.EaseVectorRoutine(start, end, duration, function, OnUpdate, OnComplete));
	}

	// Interrupt

	public static void Stop(Coroutine routine)
	{
		// Returning early on null lets callers pass a handle field that has never been assigned,
		// as GameArea does before its first move.
		if (routine == null) return;
		
		CheckInstance();
		instance.StopCoroutine(routine);
	}

	#endregion


	
	// Quad //
	
	public static float QuadIn(float currentTime, float duration)
	{
		// Squares the normalized time, so halfway (1 of 2) gives 0.25.
		float progress = currentTime / duration;
		return progress * progress;
	}
	
	private static float QuadOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// Equals 2p − p², so halfway gives 0.75, the mirror of QuadIn.
		return -1f * progress * (progress - 2f);
	}
	
	public static float QuadInOut(float currentTime, float duration)
	{
		// Outside 0..duration the result is pinned to 0 or 1.
		if (currentTime < 0f) return 0f;
		if (currentTime > duration) return 1f;
		
		// Time is rescaled to half-durations (0..2). For example, 0.25 of a duration of 1 becomes
		// 0.5, which gives 0.5 × 0.25 = 0.125.
		currentTime /= (duration * 0.5f);
		if (currentTime < 1f) return 0.5f * currentTime * currentTime;
		currentTime--;

		// The second half mirrors the first: at the end t becomes 1 and the result is −0.5 × (−1 −
		// 1) = 1.
		return -0.5f * (currentTime * (currentTime - 2) - 1);
	}
	
	
	// Cubic //
	
	public static float CubicIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		return progress * progress * progress;
	}
	
	public static float CubicOut(float currentTime, float duration)
	{
		// Shifting to −1..0 and adding 1 gives a fast start; halfway gives −0.125 + 1 = 0.875.
		float progress = currentTime / duration - 1f;
		return progress * progress * progress + 1f;
	}
	
	public static float CubicInOut(float currentTime, float duration)
	{
		// The first half uses 0.5p³. The second half shifts p to −1..0, so 0.5 × (p³ + 2) runs
		// from 0.5 up to exactly 1.
		float progress = currentTime / duration / 0.5f;
		if (progress < 1f) return 0.5f * progress * progress * progress;

		progress -= 2f;
		return 0.5f * (progress * progress * progress + 2f);
	}
	
	
	// Quart //
	
	public static float QuartIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		return progress * progress * progress * progress;
	}
	
	public static float QuartOut(float currentTime, float duration)
	{
		float progress = currentTime / duration - 1f;
		// Equals 1 − (p − 1)⁴; halfway gives 0.9375.
		return -1f * (progress * progress * progress * progress - 1f);
	}
	
	public static float QuartInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration / 0.5f;
		if (progress < 1f) return 0.5f * progress * progress * progress * progress;
		
		progress -= 2f;
		return -0.5f * (progress * progress * progress * progress - 2f);
	}
	
	
	// Quint //
	
	public static float QuintIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		return progress * progress * progress * progress * progress;
	}
	
	public static float QuintOut(float currentTime, float duration)
	{
		float progress = currentTime / duration - 1f;
		return progress * progress * progress * progress * progress + 1f;
	}
	
	public static float QuintInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration / 0.5f;
		if (progress < 1f) return 0.5f * progress * progress * progress * progress * progress;
		
		progress -= 2f;
		return 0.5f * (progress * progress * progress * progress * progress + 2f);
	}
	
	
	// Sine //

	public static float SineIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// Equals 1 − cos(pπ/2), a quarter cosine wave that rises from 0 to 1.
		return -1 * Mathf.Cos(progress * (Mathf.PI / 2)) + 1;
	}
	
	public static float SineOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		return Mathf.Sin(progress * (Mathf.PI / 2));
	}
	
	public static float SineInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// Half a cosine wave, scaled and shifted to run from 0 to 1; halfway gives exactly 0.5.
		return -0.5f * (Mathf.Cos(Mathf.PI * progress) - 1);
	}


	// Expo //
	
	public static float ExpoIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// Halfway gives 2⁻⁵ = 0.03125, so almost all of the movement happens near the end.
		return Mathf.Pow(2, 10 * (progress - 1));
	}
	
	public static float ExpoOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		return -Mathf.Pow(2, -10 * progress) + 1;
	}
	
	public static float ExpoInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration / 0.5f;
		if (progress < 1f) return 0.5f * Mathf.Pow(2, 10 * (progress - 1));
		
		progress--;
		return 0.5f * (-Mathf.Pow(2, -10 * progress) + 2);
	}


	// Circ //

	public static float CircIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// Relies on progress staying within 0..1, which the routines' clamp ensures; beyond that
		// Sqrt gets a negative argument.
		return -1f * (Mathf.Sqrt(1f - progress * progress) - 1f);
	}
	
	public static float CircOut(float currentTime, float duration)
	{
		float progress = currentTime / duration - 1f;
		return Mathf.Sqrt(1f - progress * progress);
	}
	
	public static float CircInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration / 0.5f;
		if (progress < 1f) return -0.5f * (Mathf.Sqrt(1f - progress * progress) - 1f);

		progress -= 2f;
		return 0.5f * (Mathf.Sqrt(1f - progress * progress) + 1f);
	}
	
	
	// Other Methods //
	
	public static float Linear(float currentTime, float duration)
	{
		return currentTime / duration;
	}

	public static float Spring(float currentTime, float duration)
	{
		// Clamped, so the end value stays fixed once time passes duration.
		float time = Mathf.Clamp01(currentTime / duration);
		// A sine whose frequency rises with time³, damped by (1 − t)^2.2 and added to t. At t =
		// 0.5 this is about 0.72 × 0.218 + 0.5 ≈ 0.657.
		float springValue =
			Mathf.Sin(time * Mathf.PI * (0.2f + 2.5f * time * time * time)) * Mathf.Pow(1f - time, 2.2f) +
			time;
		// The extra factor 1 + 1.2(1 − t) makes the value overshoot: at t = 0.5 it is 0.657 × 1.6
		// ≈ 1.05. At t = 1 it returns exactly 1.
		return springValue * (1f + (1.2f * (1f - time)));
	}

	public static float BounceIn(float currentTime, float duration)
	{
		return 0f;
	}
	
	public static float BounceOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		// 7.5625 is 2.75², so each arc is a parabola that reaches 1 on its segment edges. The dips
		// bottom out at 0.75, 0.9375 and 0.984375, and the last arc ends at exactly 1.
		if (progress < 1f/2.75f) return 7.5625f * progress * progress;
		if (progress < 2f/2.75f)
		{
			progress -= 1.5f / 2.75f;
			return 7.5625f * progress * progress + 0.75f;
		}
		if (progress < 2.5/2.75)
		{
			progress -= 2.25f/2.75f;
			return 7.5625f * progress * progress + 0.9375f;
		}

		progress -= 2.625f/2.75f;
		return 7.5625f * progress * progress + 0.984375f;
	}
	
	public static float BounceInOut(float currentTime, float duration)
	{
		return 0f;
	}
	
	public static float BackIn(float currentTime, float duration)
	{
		float overshoot = 1.70158f;
		float progress = currentTime / duration;
		// With overshoot 1.70158 the value first dips below zero; halfway gives 0.25 × (1.35079 −
		// 1.70158) ≈ −0.088.
		return progress * progress * ((overshoot + 1) * progress - overshoot);
	}
	
	public static float BackOut(float currentTime, float duration)
	{
		float overshoot = 1.70158f;
		float progress = currentTime / duration - 1;
		return progress * progress * ((overshoot + 1) * progress + overshoot) + 1;
	}
	
	public static float BackInOut(float currentTime, float duration)
	{
		float overshoot = 1.70158f;
		float progress = currentTime / duration / 0.5f;
		if (progress < 1) 
		{
			// Both halves scale the overshoot by 1.525, giving a deeper dip at the start and a
			// larger overshoot at the end.
			overshoot *= 1.525f;
			return 0.5f * (progress * progress * ((overshoot + 1) * progress - overshoot));
		}

		progress -= 2;
		overshoot *= 1.525f;
		return 0.5f * (progress * progress * ((overshoot + 1) * progress + overshoot) + 2);
	}
	
	public static float ElasticIn(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		
		float amplitude = 1f;
		float period = amplitude * 0.3f;
		float s = 0f;
		float a = 0f;
		
		if (progress == 0) return 0;
		// The routine's clamp makes its last call exactly duration/duration = 1, which hits this
		// check and pins the final value to 1.
		if ((progress /= amplitude) == 1) return 1;
		
		if (a == 0f || a < 1f)
		{
			a = 1f;
			s = period / 4f;
		}
		else
		{
			s = period / (2f * Mathf.PI) * Mathf.Asin(1f / a);
		}
		
		// A sine with a period of 0.3 of the normalized time, whose amplitude grows as 2^(10(p −
		// 1)). It oscillates around zero and grows toward the end.
		return -(a * Mathf.Pow(2f, 10 * (progress -= 1)) * Mathf.Sin((progress * amplitude - s) * (2 * Mathf.PI) / period));
	}
	
	public static float ElasticOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		
		float amplitude = 1f;
		float period = amplitude * 0.3f;
		float s = 0f;
		float a = 0f;
		
		if (progress == 0) return 0;
		if ((progress /= amplitude) == 1) return 1;
		
		if (a == 0f || a < 1f)
		{
			a = 1f;
			s = period * 0.25f;
		}
		else
		{
			s = period / (2f * Mathf.PI) * Mathf.Asin(1f / a);
		}
		
		return a * Mathf.Pow(2f, -10 * progress) * Mathf.Sin((progress * amplitude - s) * (2 * Mathf.PI) / period) + 1;
	}
	
	public static float ElasticInOut(float currentTime, float duration)
	{
		float progress = currentTime / duration;
		
		float amplitude = 1f;
		float period = amplitude * 0.3f;
		float s = 0f;
		float a = 0f;
		
		if (progress == 0) return 0;
		// Progress is doubled here, so the end test compares with 2 rather than 1.
		if ((progress /= amplitude * 0.5f) == 2) return 1;
		
		if (a == 0f || a < 1f)
		{
			a = 1f;
			s = period / 4f;
		}
		else
		{
			s = period / (2f * Mathf.PI) * Mathf.Asin(1f / a);
		}
		
		if (progress < 1)
		{
			return -0.5f * (a * Mathf.Pow(2f, 10 * (progress -= 1)) * Mathf.Sin((progress * amplitude - s) * (2 * Mathf.PI) / period));
		}
		
		return a * Mathf.Pow(2, -10 * (progress -= 1)) * Mathf.Sin((progress * amplitude - s) * (2 * Mathf.PI) / period) * 0.5f + 1;
	}
	
	
	#region Private Methods

	private static void CheckInstance()
	{
		if (instance == null)
		{
			// The host is a new scene object and is not marked to persist. Unloading its scene
			// therefore destroys it along with its eases, and the next call creates another.
			GameObject go = new GameObject("EasingUtility");
			instance = go.AddComponent<Easing>();
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}
	

	#endregion


	#region Routines

    /// <summary>
    /// Maps an Ease value to its curve as a (currentTime, duration) delegate, and returns null for
    /// any value without a case. It is public, so callers can apply a curve themselves.
    /// </summary>
    public static Func<float, float, float> GetEasingFunction(Ease function)
    {
        switch (function)
        {
            default:
                return null;
            case Ease.QuadIn:
                return QuadIn;
            case Ease.QuadOut:
                return QuadOut;
            case Ease.QuadInOut:
                return QuadInOut;
            case Ease.CubicIn:
                return CubicIn;
            case Ease.CubicOut:
                return CubicOut;
            case Ease.CubicInOut:
                return CubicInOut;
            case Ease.QuartIn:
                return QuartIn;
            case Ease.QuartOut:
                return QuartOut;
            case Ease.QuartInOut:
                return QuartInOut;
            case Ease.QuintIn:
                return QuintIn;
            case Ease.QuintOut:
                return QuintOut;
            case Ease.QuintInOut:
                return QuintInOut;
            case Ease.SineIn:
                return SineIn;
            case Ease.SineOut:
                return SineOut;
            case Ease.SineInOut:
                return SineInOut;
            case Ease.ExpoIn:
                return ExpoIn;
            case Ease.ExpoOut:
                return ExpoOut;
            case Ease.ExpoInOut:
                return ExpoInOut;
            case Ease.CircIn:
                return CircIn;
            case Ease.CircOut:
                return CircOut;
            case Ease.CircInOut:
                return CircInOut;
            case Ease.Linear:
                return Linear;
            case Ease.Spring:
                return Spring;
            case Ease.BounceIn:
                return BounceIn;
            case Ease.BounceOut:
                return BounceOut;
            case Ease.BounceInOut:
                return BounceInOut;
            case Ease.BackIn:
                return BackIn;
            case Ease.BackOut:
                return BackOut;
            case Ease.BackInOut:
                return BackInOut;
            case Ease.ElasticIn:
                return ElasticIn;
            case Ease.ElasticOut:
                return ElasticOut;
            case Ease.ElasticInOut:
                return ElasticInOut;
        }
    }

	private IEnumerator EaseValueRoutine(float start, float end, float duration, Ease function, Action<float> OnUpdate, Action OnComplete)
	{
		var easingFunction = GetEasingFunction(function);
		
		// If duration is zero or negative the loop never runs: OnUpdate is never called and only
		// OnComplete fires, one frame later.
		float timer = 0f;
		while (timer < duration)
		{
			// StartCoroutine runs the body up to its first yield at once, so the first OnUpdate
			// comes in the calling frame with one frame's delta already added.
			timer += Time.deltaTime;
			// Clamping makes the last pass use exactly duration, so the curve gets full progress
			// and the final value lands on its end point.
			timer = Mathf.Clamp(timer, 0f, duration);
			// LerpUnclamped lets curves that leave 0..1, such as Back, Elastic and Spring, carry
			// the value past start or end.
			OnUpdate.Invoke(Mathf.LerpUnclamped(start, end, easingFunction(timer, duration)));
			yield return null;
		}

		// OnComplete fires one frame after the final OnUpdate.
		yield return null;
		OnComplete?.Invoke();
	}

	private IEnumerator EaseVectorRoutine(Vector2 start, Vector2 end, float duration, Ease function, Action<Vector2> OnUpdate, Action OnComplete)
	{
		// Same loop as EaseValueRoutine, with Vector2 interpolation.
		var easingFunction = GetEasingFunction(function);
		
		float timer = 0f;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			timer = Mathf.Clamp(timer, 0f, duration);
			OnUpdate.Invoke(Vector2.LerpUnclamped(start, end, easingFunction(timer, duration)));
			yield return null;
		}

		yield return null;
		OnComplete?.Invoke();
	}

	private IEnumerator EaseVectorRoutine(Vector3 start, Vector3 end, float duration, Ease function, Action<Vector3> OnUpdate, Action OnComplete)
	{
		var easingFunction = GetEasingFunction(function);
		
		float timer = 0f;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			timer = Mathf.Clamp(timer, 0f, duration);
			OnUpdate.Invoke(Vector3.LerpUnclamped(start, end, easingFunction(timer, duration)));
			yield return null;
		}

		yield return null;
		OnComplete?.Invoke();
	}

	private IEnumerator EaseVectorRoutine(Vector4 start, Vector4 end, float duration, Ease function, Action<Vector4> OnUpdate, Action OnComplete)
	{
		var easingFunction = GetEasingFunction(function);
		
		float timer = 0f;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			timer = Mathf.Clamp(timer, 0f, duration);
			OnUpdate.Invoke(Vector4.LerpUnclamped(start, end, easingFunction(timer, duration)));
			yield return null;
		}

		yield return null;
		OnComplete?.Invoke();
	}
	#endregion
}
