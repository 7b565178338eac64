/*
 * Serializable pair of ints, LevelsBetween and TimeBetween, set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class InterstitialSettings
{
    public int LevelsBetween;
    public int TimeBetween;
}
