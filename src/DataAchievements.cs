/*
 * Serializable plain data holding an achievement's name, starting target and reward values.
 */
using System;

[Serializable]
public class DataAchievements
{
    public string nameAchievement;

    public int initTargetAchievement;
    public int initRewardAchivement;
    public int increaseRewardAchievement;
}
