/*
 * Defines daily rewards as a ScriptableObject list. Each entry holds a day number and its rewards,
 * and each reward has a type, an amount and an icon.
 */
using System.Collections.Generic;
using System.Runtime.Remoting;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "DataDailyReward", menuName = "DataEntity/Create Daily Reward", order = 1)]
public class DataDailyReward : ScriptableObject
{
    public List<ListRewards> dataR;
}

[System.Serializable]
public class ListRewards
{
    [BoxGroup("Reward", true, true)] public int day;
    [BoxGroup("Reward")] public List<DTDR> dataRewards;
}

[System.Serializable]
public class DTDR
{
    /// <summary>
    /// Odin's ValueDropdown reads this array by name, so typeReward is chosen from these three
    /// strings. The array is private with no SerializeField, so Unity does not serialize it.
    /// </summary>
    private string[] ValueTypeReward = new string[3] {"Gem", "Shield", "Skill"};

    [Sirenix.OdinInspector.ValueDropdown("ValueTypeReward")]
    public string typeReward;
    public int valueReward;
    [InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite imgReward;
}
