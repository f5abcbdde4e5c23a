using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The seven daily missions; the index is the mission key ResultManager checks.
/// </summary>
public class MissionDaily : ScriptableObject
{
    public List<MissionData> missionDailys;
    public Sprite sprIconMissionInComplete;
    public Sprite sprIconMissionComplete;
}
