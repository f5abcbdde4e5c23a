/*
 * Drives the level result screen. Awake wires the buttons and starts a coroutine that waits for
 * the static setBoolBack flag; after that, Escape returns to the menu. Active counts play sessions
 * in PlayerPrefs and shows an interstitial at intervals. Every leaving action disposes the Escape
 * subscription, kills the tagged coroutines and clears the page nodes before loading a scene.
 * Replay and next also spend one remaining use of a plane that is not unlocked, and send the
 * player to the menu once none are left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins.EntityToPlayerPrefs;
using MovementEffects;
using UniRx;

public class UIResultLevel : TTUIPage
{
    /// <summary>
    /// Static so that other code can set it. The coroutine resets it to false when it starts, so it
    /// has to be set after Awake.
    /// </summary>
    public static bool setBoolBack  = false ;
    IDisposable disposable;

    int levelIDNumber;
    int limitShowLevel;



    public UIResultLevel() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIResult";
    }


    public override void Awake(GameObject go)
    {
        base.Awake(go);
        transform.Find("btnDoubleGemAds").GetComponent<Button>().onClick.AddListener(() =>
        {
            DoubleGems();
        });
        transform.Find("btnHome").GetComponent<Button>().onClick.AddListener(() =>
        {
            GoBackHomeMenu();
        });

        transform.Find("btnNext").GetComponent<Button>().onClick.AddListener(() =>
        {
            NextLevel();
        });
        transform.Find("btnReplay").GetComponent<Button>().onClick.AddListener(() =>
        {
            ReplayLevel();
        });
        transform.Find("btnGoToUpgrade").GetComponent<Button>().onClick.AddListener(() =>
        {
            GoToUpgradeSys();
        });

        Timing.RunCoroutine(_ProcessBackResult().CancelWith(go));
    }
    private IEnumerator<float> _ProcessBackResult()
    {
        setBoolBack = false;
        // Polls once per frame until the flag turns true.
        while (!setBoolBack)
        {
            yield return Timing.WaitForOneFrame;
        }
        // AddTo ties the subscription to this page's game object, and the handler disposes it
        // itself before leaving, so Escape acts only once.
        disposable = Observable.EveryUpdate().Subscribe(unit =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (disposable != null) disposable.Dispose();
                GoBackHomeMenu();
            }
        }).AddTo(gameObject);
    }
    public override void Active()
    {
        base.Active();
        levelIDNumber = MapLevel.levelIDSave;
        int numberPlayGame = PlayerPrefs.GetInt("Sessions_Play", 0);
        // From 0, the first eight results raise the counter to 8. The ninth sees 8, resets the
        // counter to 1 and shows an ad, and after that one ad follows every eighth result. If
        // ControlAdsFullScreen is not 0, the counter stays at 8 and no ad is shown.
        if (numberPlayGame < 8)
        {
            numberPlayGame++;
            PlayerPrefs.SetInt("Sessions_Play", numberPlayGame);
        }
        else
        {
            if (PlayerPrefs.GetInt("ControlAdsFullScreen") == 0)
            {
                PlayerPrefs.SetInt("Sessions_Play", 1);
                // The interstitial is shown after a 0.05-second delay rather than inside the
                // activation call.
                LeanTween.delayedCall(0.05f, () =>
                {
                    IronSource.Agent.showInterstitial();
                    FirebaseLogger.LogShowFullScreenAds("Admob", "InGame");
                });
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (disposable != null) disposable.Dispose();
        Timing.KillCoroutines("BackResult");
        Timing.KillCoroutines("TimerAutoGoMenu");
        TTUIPage.ClearNodes();
    }

    IEnumerator<float> _TimerAutoGoBackMenu()
    {
        // Yields one 23-second wait and then ends.
        yield return Timing.WaitForSeconds(23f);
    }
    

    public void DoubleGems()
    {
        // Pauses coroutines tagged TimerAutoGoMenu, and requests the gem reward before the
        // rewarded video is shown.
        Timing.PauseCoroutines("TimerAutoGoMenu");
        PersistentSingleton<AchievementBuffRewarder>.Instance.GetFreeGemWithVideoReward(3);
        IronSource.Agent.showRewardedVideo();
        FirebaseLogger.LogVideoShowStart(MapLevel.levelIDSave, "Admob", "InGame", "Double_Gem");
    }
    public void ReplayLevel()
    {
        if (disposable != null) disposable.Dispose();
        Timing.KillCoroutines("BackResult");
        Timing.KillCoroutines("TimerAutoGoMenu");
        TTUIPage.ClearNodes();
        int planeIndex = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        DataReleasePlane dt = new DataReleasePlane { number = planeIndex };
        PlayerPrefsMapper.Load(dt);
        // Unlocked planes replay freely with keyAutoGoSelectLevel 1, while locked ones spend a
        // use. With numberRemains 2, a replay saves 1, the next saves 0, and the one after that
        // goes to the menu with key 0.
        if (dt.unlockPlane)
        {
            HomeManager.keyAutoGoSelectLevel = 1;
            Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel(HudManager.nameLevel);
        }
        else
        {
            int keyRemain = dt.numberRemains;
            if (keyRemain.Equals(0))
            {
                HomeManager.keyAutoGoSelectLevel = 0;
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
            }
            else
            {
                dt.numberRemains--;
                PlayerPrefsMapper.Save(dt);
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel(HudManager.nameLevel);
            }
        }
        FirebaseLogger.LogButtonClick("InGame", "Replay_Level");
        PersistentAudioSettings.MixerVolume = 0;
        GC.Collect();
    }
   
    public void GoToUpgradeSys()
    {
        if (disposable != null) disposable.Dispose();
        Timing.KillCoroutines("BackResult");
        Timing.KillCoroutines("TimerAutoGoMenu");
        TTUIPage.ClearNodes();
        // Key 2 is the value this route sets before loading the menu, where the other routes set 0
        // or 1.
        HomeManager.keyAutoGoSelectLevel = 2;
        FirebaseLogger.LogButtonClick("InGame", "Upgrade_System");
        Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
        PersistentAudioSettings.MixerVolume = 0;
        GC.Collect();
    }
    public void NextLevel()
    {
        if (disposable != null) disposable.Dispose();
        Timing.KillCoroutines("BackResult");
        Timing.KillCoroutines("TimerAutoGoMenu");
        TTUIPage.ClearNodes();
        int planeIndex = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        DataReleasePlane dt = new DataReleasePlane { number = planeIndex };
        PlayerPrefsMapper.Load(dt);
        // Same gate as ReplayLevel, but a pass that succeeds advances to the next level instead of
        // reloading this one.
        if (dt.unlockPlane)
        {
            NextLevelAuto();
        }
        else
        {
            int keyRemain = dt.numberRemains;
            if (keyRemain.Equals(0))
            {
                HomeManager.keyAutoGoSelectLevel = 0;
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
            }
            else
            {
                dt.numberRemains--;
                PlayerPrefsMapper.Save(dt);
                NextLevelAuto();
            }
        }
        PersistentAudioSettings.MixerVolume = 0;
    }
    void NextLevelAuto()
    {
        // Scene names run one ahead of the ID: IDLevel 5 becomes levelIDSave 6 and loads Level7.
        // IDs of 18 or more go to the menu with keyAutoGoSelectLevel 1.
        int currentLevel = Singleton<LevelProcessManager>.Instance.IDLevel;
        // The zero case yields the same ID 1 and Level2 that the general branch would give.
        if (currentLevel.Equals(0))
        {
            MapLevel.levelIDSave = 1;
            MapLevel.nameLevel = "Level2";
            Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel(MapLevel.nameLevel);
            FirebaseLogger.LogLevelStart(MapLevel.levelIDSave, 0);
        }
        else
        {
            if (currentLevel < 18)
            {
                currentLevel++;
                MapLevel.levelIDSave = currentLevel;
                MapLevel.nameLevel = "Level" + (currentLevel + 1);
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel(MapLevel.nameLevel);
                FirebaseLogger.LogLevelStart(MapLevel.levelIDSave, 0);
            }
            else
            {
                FirebaseLogger.LogButtonClick("InGame", "Select_Level");
                HomeManager.keyAutoGoSelectLevel = 1;
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
            }
        }
        PersistentAudioSettings.MixerVolume = 0;
        GC.Collect();
    }
    public void GoBackHomeMenu()
    {
        if (disposable != null) disposable.Dispose();
        Timing.KillCoroutines("BackResult");
        Timing.KillCoroutines("TimerAutoGoMenu");
        TTUIPage.ClearNodes();
        int planeIndex = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        DataReleasePlane dt = new DataReleasePlane { number = planeIndex };
        PlayerPrefsMapper.Load(dt);
        // Always loads the menu, and no use is spent here. The key is 0 only for a locked plane
        // with no uses left.
        if (dt.unlockPlane)
        {
            HomeManager.keyAutoGoSelectLevel = 1;
            Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
        }
        else
        {
            int keyRemain = dt.numberRemains;
            if (keyRemain.Equals(0))
            {
                HomeManager.keyAutoGoSelectLevel = 0;
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
            }
            else
            {
                HomeManager.keyAutoGoSelectLevel = 1;
                Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
            }
        }
        FirebaseLogger.LogButtonClick("InGame", "Select_Level");
        PersistentAudioSettings.MixerVolume = 0;
        GC.Collect();
    }
}
