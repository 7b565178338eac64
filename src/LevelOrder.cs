/*
 * Holds an ordered list of level configurations in a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelOrder : ScriptableObject {
    public List<LevelConfig> Levels = new List<LevelConfig>();
}
