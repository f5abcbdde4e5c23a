/*
 * Singleton that records which level is being played and spawns the player's plane assets for it.
 * Awake finds and activates a "TipLoading" object when none is assigned. GetLevel copies the level
 * ID and name from the static fields that MapLevel.SelectLevel set when the player clicked a
 * level. In ready or test play, it also instantiates the player pool and bullet prefabs that match
 * the plane the player has selected.
 */
using MoreMountains.Tools;
using Sirenix.OdinInspector;
using UnityEngine;

public class LevelProcessManager : Singleton<LevelProcessManager>
{
    #region Define

    [DisplayAsString] public int IDLevel;
    [DisplayAsString] public string nameLevel;

    [BoxGroup("Data Level")] public DataLevelLoading dataLevel;

    public GameObject tipLoading;
    
    #endregion
    
    [SerializeField]
    private int indexZoneBG;

    [SerializeField]
    private string nameLevelCustom;

    protected override void Awake()
    {
        base.Awake();

        // GameObject.Find only searches active objects in loaded scenes by name, so this lookup
        // succeeds only if an active object named "TipLoading" exists.
        if (tipLoading == null)
        {
            tipLoading = GameObject.Find("TipLoading");
            if (tipLoading != null)
            {
                tipLoading.SetActive(true);
            }
        }
    }

    public void GetLevel ()
    {
        // Endless mode is checked before stateGame, so it wins whatever state is set. It uses ID
        // -1 and spawns no plane assets.
        if (SetupDataLevel.Instance.IsEndLess)
        {
            IDLevel = -1;
            nameLevel = MapLevel.nameLevel;
        }
        else if (SetupDataLevel.Instance.stateGame == SetupDataLevel.StateGame.ReadyGame)
        {
            IDLevel = MapLevel.levelIDSave;
            nameLevel = MapLevel.nameLevel;
            // currentPlane indexes both prefab lists, so each list needs an entry at every plane
            // index the player can select. A missing index throws.
            int currentSelectPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            Instantiate(dataLevel.listDataPlayerPool[currentSelectPlane]);
            Instantiate(dataLevel.listBulletPlayerWithEnemy[currentSelectPlane]);
        }
        else if (SetupDataLevel.Instance.stateGame == SetupDataLevel.StateGame.TestMode)
        {
            IDLevel = MapLevel.levelIDSave;
            nameLevel = MapLevel.nameLevel;
            int currentSelectPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            Instantiate(dataLevel.listDataPlayerPool[currentSelectPlane]);
            Instantiate(dataLevel.listBulletPlayerWithEnemy[currentSelectPlane]);
        }
    }
}
