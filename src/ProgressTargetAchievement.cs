/*
 * Holds one achievement's progress, target, reward, level and received amount, with those fields
 * marked for PlayerPrefs storage.
 */
using Assets.Plugins.EntityToPlayerPrefs;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class ProgressTargetAchievement
{
    public int number;

    [PlayerPrefsField]
    public int valueProgressA;
    [PlayerPrefsField]
    public int targetAchievement;
    [PlayerPrefsField]
    public int rewardTargetAchievement;
    [PlayerPrefsField]
    public int levelAchievement;

    [PlayerPrefsField]
    public int receivedValueProgressA;

    [PlayerPrefsEntityId]
    public string Id { get { return number.ToString(); } }
}
