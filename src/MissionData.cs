/*
 * Pairs a mission's text with its reward amount.
 */
using UnityEngine;

[System.Serializable]
public class MissionData
{
    public string contentMission;
    public int rewardMission;
}
