/*
 * Runs the home screen's plane showroom and its entry sequence. _RunFirstHomeManager loads the
 * plane list and the selected plane, spawns it, and sets up the lock and stats display. It then
 * handles the first-ever launch, a one-time gem bonus and any requested jump to another scene.
 * NextPlane and PrevPlane, driven by buttons or controller input, cycle currentIDPlane and refresh
 * the stats, the lock and buy controls, and the spawned model. Browsing also saves the shown plane
 * as the player's current plane. The bobbing tween in tw must be killed before the pools are
 * emptied, which TurnOffPlayerPool does when a scene is loaded on top.
 */
using System.Collections.Generic;

using DG.Tweening;

using InControl;

using MoreMountains.Tools;

using MovementEffects;

using PathologicalGames;

using Sirenix.OdinInspector;

using ZenveZa;

using TinyTeam.UI;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Assets.Plugins.EntityToPlayerPrefs;

public class HomeManager : Singleton<HomeManager> {
    /// <summary>
    /// 1 opens SelectLevel and 2 opens UpgradeSys the next time _RunFirstHomeManager runs; any other value keeps the
    /// home screen. It is reset to 0 after use.
    /// </summary>
    public static int keyAutoGoSelectLevel;
    public Camera cameraMenu;

    [BoxGroup("For In-app Purchase", true, true)]
    public Camera cameraPlane;
    [BoxGroup("For In-app Purchase")]
    public Canvas avatarPlane;
    [BoxGroup("For In-app Purchase")]
    public GameObject lockPlaneObject;
    [BoxGroup("For In-app Purchase")]
    public GameObject groupBtnBuyPlane;


    [BoxGroup("For Info Bar Plane", true, true)]
    public Image valueBarDamage;
    [BoxGroup("For Info Bar Plane")]
    public Image valueBarWingMan;
    [BoxGroup("For Info Bar Plane")]
    public Text namePlane;

    public List<DataAttributePlayer> getInfoPlane = new List<DataAttributePlayer>();
    public int currentIDPlane;
    public Text txtNumberReleasePlane;

    [BoxGroup("EVENTS")]
    public Animator eventAnim;
    /// <summary>
    /// Static, so the first-entry logging and NextWave call happen once per app run, not on every
    /// return to the home scene.
    /// </summary>
    static bool firstEntry = true;
    public static bool initOpenShop = false;
    /// <summary>
    /// Blocks another switch for 0.1 seconds after one starts, so holding a button does not change
    /// plane every frame.
    /// </summary>
    bool switchPlaneRun;
    protected override void Awake () {
        base.Awake ();
        IronSource.Agent.loadInterstitial ();
    }
    void Start () {
        Time.timeScale = 1;
    }

    void Update () {
        var inputDevice = InputManager.ActiveDevice;
        if (inputDevice.Action1) {
            NextPlane ();
        } else if (inputDevice.Action2) {
            PrevPlane ();
        }

    }

    public void ShowInfoPlane () {
        namePlane.text = getInfoPlane[currentIDPlane].namePlane;

        // Both bars are reset to empty so every switch animates them up from zero over 0.2
        // seconds.
        valueBarDamage.fillAmount = valueBarWingMan.fillAmount = 0;
        float valueBarDMG = getInfoPlane[currentIDPlane].infoCannon;
        float valueBarWM = getInfoPlane[currentIDPlane].infoWingMan;
        valueBarDamage.DOFillAmount (valueBarDMG, 0.2f);
        valueBarWingMan.DOFillAmount (valueBarWM, 0.2f);
    }

    private Transform currentTPlane;
    private DG.Tweening.Tweener tw;
    public void StartRunFirstHomeManager () {
        Timing.RunCoroutine (_RunFirstHomeManager ().CancelWith (gameObject));
    }

    IEnumerator<float> _RunFirstHomeManager () {
        // Escape handling is off while the home screen sets itself up, and is turned back on at
        // the end of this routine.
        UiHome.flagEsc = false;

        getInfoPlane = PersistentSingleton<DataEntitySys>.Instance.listAttrPlane;
        currentIDPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;

        // The model, lock state and stats must be ready before the first-entry and scene-jump
        // steps below.
        SwitchPlane();
        LockImageProcess ();
        ShowInfoPlane ();

        if (firstEntry) {
            FirebaseLogger.LogButtonClick ("Menu", "Home");
            yield return Timing.WaitForSeconds (0.25f);
            LevelManagerCore.Instance.NextWave ();
            firstEntry = false;
        }
        yield return Timing.WaitForSeconds (0.05f);
        yield return Timing.WaitForOneFrame;
        // On the first-ever launch, plane 1 is selected and saved, the UI and pools are cleared,
        // and LevelDemo loads after 1.5 seconds instead of the home screen.
        if (PlayerPrefs.GetInt ("FirstPlayGame") == 0) {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane = 1;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer ();
            TTUIPage.ClosePage ();
            TTUIPage.ClearNodes ();
            PoolManager.Pools["PlayerPool"].DespawnAll ();
            PoolManager.Pools["PoolBullet"].DespawnAll ();
            LeanTween.delayedCall (1.5f, () => {
                SceneManager.LoadSceneAsync ("LevelDemo");
            });
        }

        // One-time bonus: the flag is set first, so the 200 special gems are granted only once.
        if (PlayerPrefs.GetInt ("Bonus_Update") == 0) {
            PlayerPrefs.SetInt ("Bonus_Update", 1);
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial += 200;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer ();
        }
        yield return Timing.WaitForOneFrame;
        if (keyAutoGoSelectLevel == 1) {
            Singleton<MenuManager>.Instance.LoadingSceneAdditive ("SelectLevel");
            keyAutoGoSelectLevel = 0;
        } else if (keyAutoGoSelectLevel == 2) {
            Singleton<MenuManager>.Instance.LoadingSceneAdditive ("UpgradeSys");
            UpgradeSystem.idGoUpgrade = 0;
            keyAutoGoSelectLevel = 0;
        } else if (PlayerPrefs.GetInt ("FirstPlayGame") != 0) {
            Singleton<MenuManager>.Instance.panelLoading.SetActive (false);
        }
        UiHome.flagEsc = true;
        System.GC.Collect();
    }

    public void LockImageProcess () {

        #region LOCK
        // The browsed plane is saved as the current plane, so the last plane shown stays selected.
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane = currentIDPlane;
        PlayerPrefsMapper.Save(PersistentSingleton<DataEntitySys>.Instance.dataPlayer);

        DataReleasePlane data = new DataReleasePlane { number = currentIDPlane };
        PlayerPrefsMapper.Load(data);

        // An unlocked plane hides the lock, text and buy controls and shows only the free-gem
        // button.
        if (data.unlockPlane)
        {
            lockPlaneObject.SetActive(false);
            txtNumberReleasePlane.text = string.Empty;
            if (groupBtnBuyPlane != null)
            {
                groupBtnBuyPlane.SetActive(false);
                Singleton<BuyPlaneManager>.Instance.buttonGetFreeGem.SetActive(true);
            }
        }
        else
        {
            // A locked plane with free plays left is playable, so the lock is hidden and the count
            // shown, e.g. "FREE PLAY: 3".
            if (data.numberRemains.Equals(0))
            {
                lockPlaneObject.SetActive(true);
                txtNumberReleasePlane.text = string.Empty;
            }
            else
            {
                lockPlaneObject.SetActive(false);
                txtNumberReleasePlane.text = $"FREE PLAY: {data.numberRemains}";
            }   

            // Buy controls are handled only when groupBtnBuyPlane is assigned.
            if (groupBtnBuyPlane != null)
            {
                groupBtnBuyPlane.SetActive(true);
                bool itemCloseStore = getInfoPlane[currentIDPlane].closeStore;
                // A plane with closeStore set cannot be bought here, so the whole buy group is
                // hidden.
                if (itemCloseStore)
                {
                    groupBtnBuyPlane.SetActive(false);
                }
                else
                {
                    Singleton<BuyPlaneManager>.Instance.ChangePricePlane();

                    bool checkLimit = getInfoPlane[currentIDPlane].limit;
                    // A limit plane shows the priceSnowNoel price in place of the in-game crystal
                    // price.
                    if (checkLimit)
                    {
                        Singleton<BuyPlaneManager>.Instance.priceCrytalInGame.gameObject.SetActive (false);
                        Singleton<BuyPlaneManager>.Instance.priceSnowNoel.gameObject.SetActive (true);
                    }
                    else
                    {
                        Singleton<BuyPlaneManager>.Instance.priceCrytalInGame.gameObject.SetActive (true);
                        Singleton<BuyPlaneManager>.Instance.priceSnowNoel.gameObject.SetActive (false);
                    }
                }

                // With free plays left, the free-gem button takes the place of the release button.
                if (data.numberRemains > 0)
                {
                    Singleton<BuyPlaneManager>.Instance.buttonGetFreeGem.SetActive(true);
                    Singleton<BuyPlaneManager>.Instance.buttonReleasePlane.SetActive(false);
                }
                else
                {
                    Singleton<BuyPlaneManager>.Instance.buttonGetFreeGem.SetActive(false);
                    Singleton<BuyPlaneManager>.Instance.buttonReleasePlane.SetActive(true);
                }
            }
        }
    #endregion
    }

    public void DoneBuyPlane (int keyPlane) {

        #region LOCK
        // Marks the plane as unlocked in its saved release record, then selects and saves it as
        // the current plane.
        DataReleasePlane data = new DataReleasePlane
        {
            number = keyPlane,
            unlockPlane = true
        };
        PlayerPrefsMapper.Save(data);
        lockPlaneObject.SetActive(false);
        // The buy panel slides out only if the shop was opened on entry.
        if (initOpenShop)
        {
            Singleton<BuyPlaneManager>.Instance.AnimationBuyPlaneOut();
        }
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane = keyPlane;
        PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer ();
        Singleton<MenuManager>.Instance.UpdateTextGem ();
    #endregion
    }

    public void NextPlane () {
        if (!switchPlaneRun) {
            switchPlaneRun = true;
            currentIDPlane++;
            // Wraps past the end: with 5 planes, id 4 becomes 5 and then 0.
            if (currentIDPlane.Equals (getInfoPlane.Count)) {
                currentIDPlane = 0;
            }
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome ();
            ShowInfoPlane ();
            LockImageProcess ();
            FirebaseLogger.LogButtonClick ("Menu", "Switch_Plane");
            // Unlocks switching 0.1 seconds after this switch starts.
            LeanTween.delayedCall (0.1f, () => {
                switchPlaneRun = false;
            });
            SwitchPlane ();
        }
    }

    public void PrevPlane () {
        if (!switchPlaneRun) {
            switchPlaneRun = true;
            currentIDPlane--;
            // Wraps below zero: with 5 planes, id 0 becomes -1 and then 4.
            if (currentIDPlane < 0) {
                currentIDPlane = (getInfoPlane.Count - 1);
            }
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome ();
            ShowInfoPlane ();
            LockImageProcess ();
            FirebaseLogger.LogButtonClick ("Menu", "Switch_Plane");
            LeanTween.delayedCall (0.1f, () => {
                switchPlaneRun = false;
            });
            SwitchPlane ();
        }
    }

    public void SwitchPlane () {
        // Both pools are emptied so only the newly selected plane and none of its bullets remain.
        PoolManager.Pools["PlayerPool"].DespawnAll();
        PoolManager.Pools["PoolBullet"].DespawnAll ();
        currentTPlane = PoolManager.Pools["PlayerPool"].Spawn (getInfoPlane[currentIDPlane].avatarPlaneGO, new Vector3 (0,.95f,0), Quaternion.identity);
        // The spawned plane is set to a display state by turning off flight and resetting its
        // state.
        currentTPlane.GetComponent<PlayerController>().TurnOffFly();
        currentTPlane.GetComponent<PlayerState>().NewStatePlane();
        // The previous bob tween is killed before a new one is made, so only one tween drives a
        // spawned plane.
        tw.Kill ();
        tw.ForceInit ();
        // Relative infinite yoyo: the plane bobs between y 0.95 and 1.2 every 1.2 seconds.
        tw = currentTPlane.DOMoveY (0.25f, 1.2f).SetRelative ().SetEase (Ease.Flash)
            .SetLoops (-1, LoopType.Yoyo);
    }


    public void TurnOffPlayerPool()
    {
        // The tween is killed before despawning, so it stops driving the transform of the plane
        // that is removed.
        tw.Kill();
        PoolManager.Pools["PlayerPool"].DespawnAll();
        PoolManager.Pools["PoolBullet"].DespawnAll();
    }

    public void TurnOnPlayerPool()
    {
        // Respawns the current plane and restarts its bob tween.
        SwitchPlane();
    }
}
