/*
 * Tunes a UbhShotCtrl at start from the parent PlayerState's attributes and exposes buttons that
 * start and stop its shot routine. Standard guns read their rate and speed from the levelGun entry
 * at index levelGun. Wingman support guns read the flat wingman values instead.
 */
using UnityEngine;
using MoreMountains.Tools;

public class GunManager : MonoBehaviour
{
    PlayerState playerState;
    public GunType gunType;
    [Header("Set Rate & Speed Shot")] public UbhShotCtrl shotCtrl;
    public int levelGun = 0;
    public int levelWingMan = -1;
    private void Awake()
    {
        // Fetched in Awake so that Start can read attributePlayer.
        playerState = this.GetComponentInParent<PlayerState>();
    }
    void Start()
    {
        // Skipped while the menu is present, which leaves the shot list as authored.
        if (!PersistentSingleton<DataEntitySys>.Instance.menuIsHere)
        {
            if (shotCtrl != null)
            {
                if (gunType == GunType.GunStandard)
                {
                    var shotCount = shotCtrl.m_shotList.Count;
                    // Only the last shot entry gets the rate, as its after-delay, while every
                    // entry gets the bullet speed.
                    shotCtrl.m_shotList[shotCount - 1].m_afterDelay = playerState.attributePlayer.levelGun[levelGun].rateGunStandard;
                    for (int i = 0; i < shotCount; i++)
                    {

                        shotCtrl.m_shotList[i].m_shotObj.m_bulletSpeed = playerState.attributePlayer.levelGun[levelGun].speedGunStandard;
                    }
                }
                else if (gunType == GunType.GunWingManSupport)
                {
                    var shotCount = shotCtrl.m_shotList.Count;
                    shotCtrl.m_shotList[shotCount - 1].m_afterDelay = playerState.attributePlayer.rateWingMan;
                    for (int i = 0; i < shotCount; i++)
                    {
                        shotCtrl.m_shotList[i].m_shotObj.m_bulletSpeed = playerState.attributePlayer.speedGunWingMan;
                    }
                }
            }
        }
    }
    [Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Small)]
    public void ActiveGunController()
    {
        shotCtrl.StartShotRoutine();
    }
    [Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Small)]
    public void DeactiveGunController()
    {
        shotCtrl.StopShotRoutine();
    }
}
