/*
 * Serializable settings with InitialLevel and LevelsBetween ints, edited in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class NotificationSettings
{
    public int InitialLevel;
    public int LevelsBetween;
}
