/*
 * Serializable holder for a single DifficultyEnum value, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class DifficultySettings
{
    public DifficultyEnum Difficulty;
}
