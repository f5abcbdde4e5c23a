/*
 * Sets up the main menu page. Awake finds child buttons by path and wires each one to a sound,
 * page change, scene load, rewarded-video action or analytics log. Active starts a per-frame
 * Escape check that opens the quit dialog, and schedules an automatic popup; Hide stops both. The
 * static btnDetailPlane and this page's id are shared with the buy-plane popup, which disables the
 * button and sets id to 2 while it is open, so Escape here is ignored.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UiHome : TTUIPage
{
    /// <summary>
    /// Assigned in Awake; UiShopBuyPlane turns its interactable state off and on while it is open.
    /// </summary>
    public static Button btnDetailPlane;
    /// <summary>
    /// Escape opens the quit dialog only while this is true; Active resets it.
    /// </summary>
    public static bool flagEsc = true;

    public UiHome() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UiHome";
        // Escape handling requires id 1; UiShopBuyPlane sets it to 2 and then back to 1.
        id = 1;
    }

    private CompositeDisposable backDis;


    public override void Awake(GameObject go)
    {
        btnDetailPlane = null;

        var homeManager = go.GetComponent<HomeManager>();
        // Cameras are looked up by scene object name, so those objects must exist when the page
        // wakes.
        homeManager.cameraMenu = GameObject.Find("MenuCamera").GetComponent<Camera>();
        homeManager.cameraPlane = GameObject.Find("CameraPlane").GetComponent<Camera>();

        transform.Find("QuitGameButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowPage<UiQuitGame>();
            FirebaseLogger.LogButtonClick("Menu", "Quit_Game");
        });
        transform.Find("BtnUpgrade").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            Singleton<MenuManager>.Instance.LoadingSceneAdditive("UpgradeSys");
            UpgradeSystem.idGoUpgrade = 0;
            FirebaseLogger.LogButtonClick("Menu", "Upgrade_System");
        });

        transform.Find("BoxButton/ButtonSettings").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            ShowPage<UiSettings>();
            FirebaseLogger.LogButtonClick("Menu", "Settings");
        });

        transform.Find("BoxButton/btnBuff").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            // The buff is accepted only when a rewarded video is ready; the click is logged either
            // way.
            if (IronSource.Agent.isRewardedVideoAvailable())
            {
                Singleton<BuffManager>.Instance.AcceptBuff();
            }

            FirebaseLogger.LogButtonClick("Menu", "Get_Buff");
        });

        transform.Find("BoxButton/btnGetFreeGem").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            if (IronSource.Agent.isRewardedVideoAvailable())
            {
                // Registers the free-gem reward with the rewarder before the video is shown.
                PersistentSingleton<AchievementBuffRewarder>.Instance.GetFreeGemWithVideoReward(KeyPlaneToWatch.FreeGem);
                IronSource.Agent.showRewardedVideo();

                FirebaseLogger.LogVideoShowStart(0, "Admob", "Menu", "Get_Free_Gem");
            }

            FirebaseLogger.LogButtonClick("Menu", "Get_Free_Gem");
        });

        transform.Find("BoxButton/btnShop").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            ShowPage<UiShop>();
            var pageUi = MenuManager.GetPage("UiShop");
            // id 1 tells UiShop's Back to return here.
            pageUi.id = 1;
        });
        transform.Find("BoxButton/btnAchievement").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            ShowPage<UiAchievementMenu>();
        });
        transform.Find("BoxButton/btnSurvial").GetComponent<Button>().onClick.AddListener(() =>
        {
            var numberPlaneId = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            var cI = new DataReleasePlane {number = numberPlaneId};
            Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(cI);
            // Entry is allowed if the plane is unlocked or its numberRemains is non-zero; a locked
            // plane with numberRemains 0 only shows a notice.
            if (cI.unlockPlane)
            {
                Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
                ShowPage<UiPopupSelectMode>();
            }
            else
            {
                var numberIsZero = cI.numberRemains;
                if (numberIsZero.Equals(0))
                {
                    Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOUR PLANE NOT UNLOCK!");
                }
                else
                {
                    Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
                    ShowPage<UiPopupSelectMode>();
                }
            }

            FirebaseLogger.LogButtonClick("Menu", "Endless_Mode");
            GC.Collect();
        });

        // Runs when the press animation completes rather than on click, so the action waits for
        // the tween.
        transform.Find("BoxButton/btnMission").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            var numberPlaneId = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            var cI = new DataReleasePlane {number = numberPlaneId};
            Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(cI);
            if (cI.unlockPlane)
            {
                Singleton<MenuManager>.Instance.LoadingSceneAdditive("SelectLevel");
            }
            else
            {
                var numberIsZero = cI.numberRemains;
                if (numberIsZero.Equals(0))
                {
                    Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOUR PLANE NOT UNLOCK!");
                }
                else
                {
                    Singleton<MenuManager>.Instance.LoadingSceneAdditive("SelectLevel");
                }
            }

            FirebaseLogger.LogButtonClick("Menu", "Select_Level");
        });
        // The child is named btnDetailPlant; its Button is kept in the static field.
        var button = transform.Find("btnDetailPlant");
        btnDetailPlane = button.GetComponent<Button>();
        button.GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            ShowPage<UiShopBuyPlane>();
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            Singleton<BuyPlaneManager>.Instance.AnimationBuyPlaneIn();
        });

        // Hands the animated button objects to EffectButtonHome.
        Singleton<EffectButtonHome>.Instance.animGetFreeGems = transform.Find("BoxButton/btnGetFreeGemAnim").gameObject;
        Singleton<EffectButtonHome>.Instance.animGetFreeBuff = transform.Find("BoxButton/btnBuffAnim").gameObject;
    }

    public override void Active()
    {
        base.Active();
        flagEsc = true;

        // A fresh disposable is made for each activation; Hide disposes it to stop the Escape
        // poll.
        backDis = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape) && id == 1 && flagEsc)
            {
                ShowPage<UiQuitGame>();
                Debug.LogWarning("ERROR ESCAPE UIHOME");
            }
        }).AddTo(backDis);

        PersistentSingleton<DataEntitySys>.Instance.playlistBgCtrl.TriggerPlaylistClip("Menu2");
        // Tagged AutoPop so that Hide can kill it, and tied to the page object through CancelWith.
        Timing.RunCoroutine(_SetupPopupAuto().CancelWith(gameObject), "AutoPop");
    }

    private System.Collections.Generic.IEnumerator<float> _SetupPopupAuto()
    {
        // Waits 0.55 s, then shows the auto popup only when keyAutoGoSelectLevel is 0.
        yield return Timing.WaitForSeconds(0.55f);
        if (HomeManager.keyAutoGoSelectLevel == 0)
        {
            PersistentSingleton<PopupAutoManager>.Instance.ShowPopUp();
        }

    }

    public override void Hide()
    {
        base.Hide();

        Timing.KillCoroutines("AutoPop");

        // The null check covers Hide running before any Active.
        if (backDis != null)
        {
            backDis.Dispose();
        }
    }
}
