/*
 * Serializable inspector settings with two ints, InitialLevel and LevelsBetween.
 */
using UnityEngine;

[System.Serializable]
public class ReviewSettings
{
    public int InitialLevel;
    public int LevelsBetween;
}
