/*
 * Names easing curves: quadratic to quintic, sine, exponential, circular, back, bounce and
 * elastic, each with in, out and in-out forms, plus linear and spring.
 */
using UnityEngine;

public enum Ease
{
	QuadIn,
	QuadOut,
	QuadInOut,
	CubicIn,
	CubicOut,
	CubicInOut,
	QuartIn,
	QuartOut,
	QuartInOut,
	QuintIn,
	QuintOut,
	QuintInOut,
	SineIn,
	SineOut,
	SineInOut,
	ExpoIn,
	ExpoOut,
	ExpoInOut,
	CircIn,
	CircOut,
	CircInOut,
	Linear,
	Spring,
	BounceIn,
	BounceOut,
	BounceInOut,
	BackIn,
	BackOut,
	BackInOut,
	ElasticIn,
	ElasticOut,
	ElasticInOut
}
