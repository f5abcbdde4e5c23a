using System.Collections.Generic;
using Assets.Plugins.EntityToPlayerPrefs;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Holds the loaded player record, the plane and mode data, and the stats the upgrade levels give.
/// </summary>
public class DataEntitySys : PersistentSingleton<DataEntitySys>
{
    public DataPlayer dataPlayer = new DataPlayer();
    public bool menuIsHere;
    public List<DataAttributePlayer> listAttrPlane;
    public DataModeLevel datamodelevel;
    public PlaylistController playlistBgCtrl;
    public Color defaultColorTxtBuff, disableColorTxtBuff;
    // One skill icon per plane id.
    public Sprite[] sprItemBuyInGame = new Sprite[5], sprItemButtonInGame = new Sprite[5];

    // Set by EntitySys from the upgrade levels.
    public List<int> listId = new List<int>();
    public float damageGunStandard, damageWingMan, damageMissile, durationMaxPowerUp, durationShield;
    public float[] damageSkill = new float[4];
    static readonly float[] baseDamageSkill = { 100, 120, 140, 160 };

    public void SetupDataPlayerEntity()
    {
        dataPlayer = new DataPlayer { number = 0 };
        PlayerPrefsMapper.Load(dataPlayer);
    }

    /// <summary>
    /// listId follows UpgradeSystem's keys 0-5. Each level adds 2% to a damage (the gun ratios are
    /// added on top of the plane's own damage) or 0.05 s to a duration (5 s at level 0).
    /// </summary>
    public void EntitySys()
    {
        DataPlayer d = dataPlayer;
        listId = new List<int> { d.indexCannon, d.indexWingMan, d.indexMissile, d.indexMaxPowerUp, d.indexSkill, d.indexShield };
        damageGunStandard = d.indexCannon * .02f;
        damageWingMan = d.indexWingMan * .02f;
        damageMissile = d.indexMissile * .02f;
        durationMaxPowerUp = 5 + d.indexMaxPowerUp * .05f;
        for (int i = 0; i < damageSkill.Length; i++)
        {
            damageSkill[i] = baseDamageSkill[i] * (1 + d.indexSkill * .02f);
        }
        durationShield = 5 + d.indexShield * .05f;
    }

    public void SaveEntityPlayer()
    {
        PlayerPrefsMapper.Save(dataPlayer);
    }

    /// <summary>
    /// Store pack "ItemP1": every upgrade goes to 110, the level UpgradeSystem shows as full.
    /// </summary>
    public void SetMAXUPGRADE()
    {
        DataPlayer d = dataPlayer;
        d.indexCannon = d.indexWingMan = d.indexMissile = d.indexMaxPowerUp = d.indexSkill = d.indexShield = 110;
        EntitySys();
    }

    public int GetCurrentIndexPlane()
    {
        return dataPlayer.currentPlane;
    }

    /// <summary>
    /// Extra item an enemy drops: 0 exp 40%, 1 gem 30%, 2 shield 15%, 3 skill 15%.
    /// </summary>
    public int GetRandomItemXS()
    {
        int r = Random.Range(0, 100);
        return r < 40 ? 0 : r < 70 ? 1 : r < 85 ? 2 : 3;
    }
}
