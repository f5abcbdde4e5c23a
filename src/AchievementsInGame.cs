/*
 * Stores a designer-edited list of achievement data in a ScriptableObject asset made from Unity's
 * Create menu.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using UnityEngine;

[CreateAssetMenu(fileName = "DataProperty", menuName = "DataEntity/Create Achievements In Game", order = 1)]
public class AchievementsInGame : ScriptableObject
{
    public List<DataAchievements> dataAchievements;
}
