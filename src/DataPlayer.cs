/*
 * DataEntitySys makes this record with number 0 before PlayerPrefsMapper.Load fills it, and hands
 * the same object to PlayerPrefsMapper.Save, so number (which carries no PlayerPrefsField) only
 * picks the key through Id.
 */
using Assets.Plugins.EntityToPlayerPrefs;

/// <summary>
/// The player's saved record (gems, items, plane, settings, upgrade levels), kept by the mapper
/// under its number.
/// </summary>
[System.Serializable]
public class DataPlayer
{
    public int number;
    [PlayerPrefsField] public int currentGems;
    [PlayerPrefsField] public int currentGemSpecial;
    [PlayerPrefsField] public int currentShield;
    [PlayerPrefsField] public int currentSkill;
    [PlayerPrefsField] public int currentPlane;
    [PlayerPrefsField] public int ControlTypeTouch;
    [PlayerPrefsField] public int ControlSound;
    [PlayerPrefsField] public int ControlMusic;
    [PlayerPrefsField] public int ControlModeCompain;
    /// <summary>
    /// Upgrade levels: EntitySys turns each level into 2% more damage or 0.05 s more duration, so
    /// the level 110 that SetMAXUPGRADE sets gives +220% damage or 5 + 5.5 = 10.5 s.
    /// </summary>
    [PlayerPrefsField] public int indexCannon;
    [PlayerPrefsField] public int indexWingMan;
    [PlayerPrefsField] public int indexMissile;
    [PlayerPrefsField] public int indexMaxPowerUp;
    [PlayerPrefsField] public int indexSkill;
    [PlayerPrefsField] public int indexShield;

    [PlayerPrefsEntityId]
    public string Id { get { return number.ToString(); } }
}
