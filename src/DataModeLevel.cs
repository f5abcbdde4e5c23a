/*
 * Sets difficulty ratios for each level in a ScriptableObject asset. Odin shows the list as a
 * table, one row per level ID.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DataModeLevel", menuName = "DataEntity/Create Data Mode Level", order = 1)]
public class DataModeLevel : ScriptableObject
{
    [TableList]
    public List<DataModeLevelEntity> level;

    [System.Serializable]
    public class RatioModeLevel
    {
        /// <summary>
        /// The LabelText attributes shorten these inspector labels to HP and TimeToBegin.
        /// </summary>
        [LabelText("HP")]
        public float ratioHP;
        [LabelText("TimeToBegin")]
        public float ratioTimeToBegin;
        public int rewardGemsStar;
    }

    [System.Serializable]
    public class DataModeLevelEntity
    {
        [TableColumnWidth(58)]
        public int iDLevel;
        
        /// <summary>
        /// Each level carries separate ratios for normal, hard and insance modes.
        /// </summary>
        public RatioModeLevel normalMode;
        public RatioModeLevel hardMode;
        public RatioModeLevel insanceMode;
    }
}
