/*
 * Holds two ScriptableObject assets for player data. DataProperty stores upgrade arrays for each
 * plane component, from the base level up to the next level. DataAttributePlayer gathers one
 * plane's stats in inspector box groups: display assets, wingman and gun levels, missiles, special
 * skill and purchase settings.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "DataProperty", menuName = "DataEntity/Create DataProperty for Upgrade", order = 1)]
public class DataProperty : ScriptableObject
{
    /// <summary>
    /// The warnings tell editors that array slots 0, 1 and 2 hold damage or duration, speed and
    /// fire rate, and that the entries are ratios, with some stats hard-coded.
    /// </summary>
    [InfoBox("0-Damage - Duration, 1-Speed, 2-RateFire", InfoMessageType.Warning)]
    [InfoBox("Điền tỉ lệ, một số chỉ số là fix cứng", InfoMessageType.Warning)]
    [TableList]
    public DataComponentPlane[] levelComPlane;

    [System.Serializable]
    public class DataComponentPlane
    {
        public string nameData;
        /// <summary>
        /// Each array follows the slot order from the warnings, so levelOne[1] is the speed value
        /// at level one.
        /// </summary>
        public float[] levelBase;
        public float[] levelOne;
        public float[] levelTwo;
        public float[] levelThree;
        public float[] nextLevel;
    }
}

[CreateAssetMenu(fileName = "DataAttributePlayer", menuName = "DataEntity/Create DataAttributePlayer", order = 1)]
public class DataAttributePlayer : ScriptableObject
{
    [BoxGroup("For Amor Plane", true, true)]
    [InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public GameObject avatarPlaneGO;
    [BoxGroup("For Amor Plane")]
    public string namePlane;
    /// <summary>
    /// This attribute and the next both name the same group, so spritePlane stays in the plane box.
    /// </summary>
    [BoxGroup("For Amor Plane")]

    [BoxGroup("For Amor Plane")]
    public Sprite spritePlane;
    [BoxGroup("For Amor Plane")]
    public float infoCannon;
    [BoxGroup("For Amor Plane")]
    public float infoWingMan;
    [BoxGroup("For Amor Plane")]
    public List<StoreWingMan> storeWingMan;
    /// <summary>
    /// With no BoxGroup, levelGun appears outside the plane box, as a list of LevelGunStandard
    /// entries for the plane.
    /// </summary>
    public List<LevelGunStandard> levelGun;

    [BoxGroup("For WingMan", true, true)]
    public int damageGunWingMan;
    [BoxGroup("For WingMan")]
    public float speedGunWingMan;
    [BoxGroup("For WingMan")]
    public float rateWingMan;
    [BoxGroup("For WingMan")]
    public GameObject bulletWingMan;


    [BoxGroup("For Missiles", true, true)]
    public int damageMissile;
    [BoxGroup("For Missiles")]
    public float speedMovementFire;
    /// <summary>
    /// The name points to how long a missile's curved flight lasts.
    /// </summary>
    [BoxGroup("For Missiles")]
    public float durationBezi;
    [BoxGroup("For Missiles")]
    public float rateMissile;
    [BoxGroup("For Missiles")]
    public GameObject bulletMissileHoming;

    [BoxGroup("For Special Skill", true, true)]
    public float delaySkill;
    [BoxGroup("For Special Skill")]
    public float durationSkill;
    [BoxGroup("For Special Skill")]
    public GameObject specialSkill;

    /// <summary>
    /// This group holds the prices in crystals, a second gem type and money, the store flags, and
    /// the matching icons.
    /// </summary>
    [BoxGroup("For In-app Purchase", true, true)]
    public int priceCrystalInGame;
    [BoxGroup("For In-app Purchase")]
    public bool closeStore;
    [BoxGroup("For In-app Purchase")]
    public bool limit;
    [BoxGroup("For In-app Purchase")]
    public int priceGemType2;
    [BoxGroup("For In-app Purchase")]
    public float priceMoney;
    [BoxGroup("For In-app Purchase")]
    public Sprite imageIAPGem;
    [BoxGroup("For In-app Purchase")]
    public Sprite imageIAPMoney;
    [BoxGroup("For In-app Purchase")]
    public Sprite imageIAPGemType2;
}
