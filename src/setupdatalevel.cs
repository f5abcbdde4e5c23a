/*
 * Runs one gameplay level as a state machine over StateGame. Awake and Start spawn the player
 * plane from the pool and, after loading delays, call SetupDataLevelFirst, which passes the
 * inspector-chosen start state to StateGameSwitched. That dispatcher sends each state to its
 * handler. ReadyGameState flies the plane in and waits for Fighter; RunningGameState sets lives,
 * gun level and camera and starts waves; pause, unpause, death, reborn, lose and win follow from
 * UI calls, the Escape key and LevelManager events received by EndLevel. The stateGame field is
 * the shared state every handler reads and rewrites, and TimerPause and TimerUnPauser keep the
 * Chronos clocks and Time.timeScale in step. Results go to saved player data and HudManager
 * statics before the result page opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using ZenveZa;
using MovementEffects;
using MoreMountains.Tools;
using DarkTonic.MasterAudio;
using Sirenix.OdinInspector;
using Chronos;
using ChronosExtension;
using AppsFlyerSDK;
using UnityEngine.SceneManagement;
using UniRx;

public class SetupDataLevel : MoreMountains.Tools.Singleton <SetupDataLevel>
{
    /// <summary>
    /// Current phase of the level. Its inspector value picks the start path (TestMode or ReadyGame)
    /// in Awake and Start. After that every handler reads and overwrites it, and the Escape
    /// listener and OnApplicationPause act only on RunningGame, PauseGame or ReadyGame.
    /// </summary>
    public StateGame stateGame;

    [DisplayAsString]
    public int idLevel;

    public ParticleSystem uiVictory, uiDefeat;
    public bl_SceneLoader loadingManager;

    [BoxGroup("Check Endless Mode", true, true)]
    public bool IsEndLess = false;

    [BoxGroup("Check Endless Mode")]
    public GameObject objectEndless;

    [BoxGroup("Addon Endless Mode")]
    public bool IsEventLevel = false;

    [HideInInspector]
    public Transform planePlayer;


    [HideInInspector]
    public PlayerState ps;

    PlayerController pc;
    [HideInInspector]
    public PlayerHealth ph;



    [SerializeField] string namePlayMusicBackground = "InGame1";

    /// <summary>
    /// Subscription of the per-frame Escape listener created in ReadyGameState. It is disposed on
    /// victory, on loss, on going to the menu and on reload, so the key stops acting on a finished
    /// level.
    /// </summary>
    IDisposable disEsc;

    [SerializeField]
    int currentIndexPlane;
    Camera mainCamera;
    /// <summary>
    /// PlayerPrefs key. When it reads 0, the Escape listener is not created, app pause does not
    /// pause the game, and a death goes straight to LoseGame with no reborn offer.
    /// </summary>
    const string tag_first_play_game = "FirstPlayGame";
    /// <summary>
    /// Orthographic size the camera zooms to when play starts, chosen in Awake from the screen
    /// aspect.
    /// </summary>
    float endSizeCamera;
    /// <summary>
    /// Magnet box size set on the plane at victory, replacing any buff range.
    /// </summary>
    Vector2 maxBoxMagnetic = new Vector2 (45, 45);
    public LevelProcessManager levelProcessScript;

    [HideInInspector]
    public int keyA;

    /// <summary>
    /// Runs before Start and before any state handler. It measures the camera and, in ReadyGame,
    /// spawns the plane and caches the player components that later handlers use.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Requests an interstitial early so one may be ready when ReplayLevel checks
        // isInterstitialReady.
        IronSource.Agent.loadInterstitial();
        
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        loadingManager = GameObject.Find("LoadingSingleScene").GetComponent<bl_SceneLoader>();
        // Aspect is width over height, so these are portrait screens. Both bands from 0.46 up to
        // 0.5625 give 9 and anything else gives 8. For example, 1080x1920 has aspect 0.5625,
        // misses the first band and gets 8, while 1080x2160 (0.5) gets 9.
        if (mainCamera.aspect >= 0.5f && mainCamera.aspect < 0.5625f)
        {
            endSizeCamera = 9f;
        }
        else if (mainCamera.aspect >= 0.46f && mainCamera.aspect < 0.5f)
        {
            endSizeCamera = 9f;
        }
        else
        {
            endSizeCamera = 8f;
        }
        // Starting zoom while the plane flies in; RunningGameState later tweens it to
        // endSizeCamera.
        mainCamera.orthographicSize = 6.8f;
        if (stateGame == StateGame.TestMode)
        {
            // In TestMode the coroutine never yields, so TestModeState is entered during Awake and
            // only its 1 s delayed call is deferred.
            SetupDataLevelFirst();
        }
        else if (stateGame == StateGame.ReadyGame)
        {
            DataEntitySys.Instance.SetupDataPlayerEntity();
            DataEntitySys.Instance.EntitySys();
            DataEntitySys.Instance.menuIsHere = false;

            // Must come before the Spawn below, which indexes listAttrPlane with it.
            currentIndexPlane = DataEntitySys.Instance.GetCurrentIndexPlane();


            StartCoroutine(CheckTimeBuffInLevel());
            LevelProcessManager.Instance.GetLevel();
            // Spawns the plane at y = -11, below the view; ReadyGameState later tweens it up to
            // -4.25.
            planePlayer = PoolManager.Pools["PlayerPool"].Spawn(DataEntitySys.Instance.listAttrPlane[currentIndexPlane].avatarPlaneGO, new Vector3(0, -11f, 0), Quaternion.identity);
            // These static flags outlive a scene reload, and this class clears some of them on
            // defeat and victory, so each ReadyGame start sets them again.
            PlayerHealth.PlayerCanTakeItem = true;
            BaseEnemyAI.enemyTakeDamage = true;
            PlayerHealth.playerCanDead = true;
            idLevel = levelProcessScript.IDLevel;

        }

        // Caches the controller, state and health components used by every later handler. Movement
        // stays locked until RunningGameState unlocks it.
        if (stateGame == StateGame.ReadyGame)
        {
            pc = ZenveZa.QuickAccess.Player.gameObject.GetComponent<PlayerController>();
            ps = ZenveZa.QuickAccess.Player.gameObject.GetComponent<PlayerState>();
            ph = ZenveZa.QuickAccess.Player.gameObject.GetComponentInChildren<PlayerHealth>();


            planePlayer.gameObject.AddComponent<PlayerAttribute>();

            ZenveZa.QuickAccess.Player.Move.LockMove = true;
        }


    }

    private void Start()
    {
        // Cloud speed is set to maximum for the fly-in and reset to default when running or test
        // play begins.
        ZenveZa.SgkSingleton<PoolCloud>.Instance.SetMaxSpeed();
        // EndLevel removes itself on the first victory or defeat event, so only one end is
        // handled. RebornPlane subscribes it again, and GoBackMenu and ReplayLevel remove it.
        ZenveZa.LevelManager.OnGameStateChange += EndLevel;
        keyA = PersistentSingleton<AchievementBuffRewarder>.Instance.GetBuffEffect();
        if (stateGame == StateGame.ReadyGame)
        {
            // In ReadyGame the first state switch comes 0.2 s + 2.61 s later, plus 0.05 s inside
            // _TimerRunFirst, and only when tipLoading is set.
            LeanTween.delayedCall(0.2f, () =>
            {
                if (LevelProcessManager.Instance.tipLoading != null)
                {
                    DG.Tweening.DOTween.Play("TIP_LOADING");
                    LeanTween.delayedCall(2.61f, () =>
                    {
                        SetupDataLevelFirst();
                    });
                }
                else
                {
                    Debug.LogError("ERORRRRRRRRRRRRRRRR ! TIP LOADING");
                }

                GC.Collect();
            });
        }
        else
        if (stateGame == StateGame.TestMode)
        {
            if (LevelProcessManager.Instance.tipLoading != null)
            {
                LevelProcessManager.Instance.tipLoading.SetActive(false);
            }
        }
        
        // After 0.25 s this restores the mixer volume, which GoBackMenu and ReloadScene set to 0
        // before loading, and restarts the background playlist on namePlayMusicBackground.
        this.Delay(0.25f, () =>
        {
            MasterAudio.PersistentAudioSettings.MixerVolume = 1f;

            DataEntitySys.Instance.playlistBgCtrl.StopPlaylist(false);

            DataEntitySys.Instance.playlistBgCtrl.TriggerPlaylistClip(namePlayMusicBackground);
        });
        

    }
    /// <summary>
    /// Clears the KeyStatusBuff preference once the saved buff end time has passed. The fallback
    /// given to ReadTimestamp is one second after now, so if that fallback comes back the
    /// difference is about +1 s and the flag is kept. All the work happens before the single yield.
    /// </summary>
    IEnumerator CheckTimeBuffInLevel()
    {
        var unbiasedTimerEndTimestamp = BuffManager.ReadTimestamp("timerBuff", UnbiasedTime.Instance.Now().AddSeconds(1));

        var difference = unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now();

        if (difference.TotalSeconds <= 0)
        {
            PlayerPrefs.SetInt("KeyStatusBuff", 0);
        }
        yield return null;
    }



    /// <summary>
    /// Entry point for the first state switch: called from Awake in TestMode and from Start's
    /// delayed call in ReadyGame.
    /// </summary>
    public void SetupDataLevelFirst()
    {
        StartCoroutine(_TimerRunFirst());
    }
    /// <summary>
    /// Refreshes idLevel in ReadyGame and then dispatches the inspector's start state; any other
    /// start state is dispatched with no wait.
    /// </summary>
    IEnumerator _TimerRunFirst()
    {
        if (stateGame == StateGame.ReadyGame)
        {
            idLevel = levelProcessScript.IDLevel;
            // This waits 0.05 s of real time before the first state switch is
            // applied.
            yield return Observable.Timer(TimeSpan.FromSeconds(0.05)).ToYieldInstruction();
        }

        StateGameSwitched(stateGame);
    }
    /// <summary>
    /// Handler for LevelManager.OnGameStateChange; other state types are ignored. Both branches
    /// blank the UI, start slow motion and unsubscribe, so a later end event in the same run is not
    /// handled unless RebornPlane subscribes again.
    /// </summary>
    void EndLevel(GameStateType state)
    {
        if (state == GameStateType.VictoryEvent)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UiBlank>();
            PersistentSingleton<TimeManager>.Instance.DoSlowmotion();
            ZenveZa.LevelManager.OnGameStateChange -= EndLevel;
            // Victory makes the player unable to die and stops the Escape listener before
            // WinGameState runs.
            PlayerHealth.playerCanDead = false;
            if (disEsc != null)
            {
                disEsc.Dispose();
            }
            stateGame = StateGame.WinGame;
            StateGameSwitched(stateGame);
        }
        else if (state == GameStateType.DefeatEvent)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UiBlank>();
            PersistentSingleton<TimeManager>.Instance.DoSlowmotion();
            ZenveZa.LevelManager.OnGameStateChange -= EndLevel;
            // Defeat turns off enemy damage, and RebornPlane turns it back on after the revival
            // tween. The Escape listener stays subscribed but ignores PlayerDead.
            BaseEnemyAI.enemyTakeDamage = false;
            stateGame = StateGame.PlayerDead;
            StateGameSwitched(stateGame);
        }

    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Pauses on app backgrounding only when the first-play flag is nonzero and the level is
        // running or already paused. In the paused case PauseGame runs again and shows the pause
        // page once more.
        if (pauseStatus && PlayerPrefs.GetInt(tag_first_play_game) != 0)
        {
            if (stateGame == StateGame.RunningGame || stateGame == StateGame.PauseGame)
            {
                PauseGame();
            }
        }
        

    }
    /// <summary>
    /// Dispatches a state to its handler. Callers set stateGame first and pass it in; Zero matches
    /// no branch and does nothing.
    /// </summary>
    public void StateGameSwitched(StateGame type)
    {
        if (type == StateGame.TestMode)
        {
            TestModeState();
        }
        else if (type == StateGame.ReadyGame)
        {
            ReadyGameState();
        }
        else if (type == StateGame.RunningGame)
        {

            RunningGameState();

        }
        else if (type == StateGame.PauseGame)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIPause>();

            TimerPause();
        }
        else if (type == StateGame.UnPauseGame)
        {
            // The last argument makes the delay ignore timeScale, which TimerPause set to 0. For
            // these 0.65 s stateGame stays UnPauseGame, so Escape does nothing until the callback
            // sets RunningGame and restores time.
            DOVirtual.DelayedCall(0.65f, () =>
            {
                stateGame = StateGame.RunningGame;
                TimerUnPauser();
                TinyTeam.UI.TTUIPage.ClosePage<UIPause>();

            }, true);

        }
        else if (type == StateGame.PlayerDead)
        {

            PlayerDeadState();
        }
        else if (type == StateGame.LoseGame)
        {
            LoseGameState();
        }
        else if (type == StateGame.WinGame)
        {
            WinGameState();
        }
    }


    /// <summary>
    /// Freezes gameplay: the bomb tween, both Chronos clocks and the global timeScale.
    /// TimerUnPauser undoes it and must run before play resumes or a scene loads.
    /// </summary>
    void TimerPause()
    {
        if (SkillCallSupport.tweenTimerBomb != null)
        {
            SkillCallSupport.tweenTimerBomb.Pause();
        }
        Timekeeper.instance.Clock("Enemy").localTimeScale = 0f;
        Timekeeper.instance.Clock("Player").localTimeScale = 0f;
        Time.timeScale = 0;

    }
    /// <summary>
    /// Restores both clocks to 1. While a bomb tween exists, the enemy clock and the global
    /// timeScale resume at valueTimerBomb instead; for example, with valueTimerBomb 0.5, enemies
    /// and global time run at half speed while the player clock's local scale is 1.
    /// </summary>
    void TimerUnPauser()
    {
        Timekeeper.instance.Clock("Player").localTimeScale = 1;
        Timekeeper.instance.Clock("Enemy").localTimeScale = 1;

        if (SkillCallSupport.tweenTimerBomb != null)
        {
            Timekeeper.instance.Clock("Enemy").localTimeScale = SkillCallSupport.valueTimerBomb;
            Time.timeScale = SkillCallSupport.valueTimerBomb;
            SkillCallSupport.tweenTimerBomb.PlayForward();
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Test start. After 1 s it does in one step the setup that ReadyGame splits across Awake and
    /// RunningGameState: it spawns the plane at y = -1.5, gives 3 lives and starts shooting.
    /// </summary>
    void TestModeState()
    {

        LeanTween.delayedCall(1f, () =>
        {
            DataEntitySys.Instance.SetupDataPlayerEntity();
            DataEntitySys.Instance.EntitySys();
            DataEntitySys.Instance.menuIsHere = false;

            LevelProcessManager.Instance.GetLevel();
            planePlayer = PoolManager.Pools["PlayerPool"].Spawn(DataEntitySys.Instance.listAttrPlane[currentIndexPlane].avatarPlaneGO, new Vector3(0, -1.5f, 0), Quaternion.identity);

            pc = ZenveZa.QuickAccess.Player.gameObject.GetComponent<PlayerController>();
            ps = ZenveZa.QuickAccess.Player.gameObject.GetComponent<PlayerState>();
            ph = ZenveZa.QuickAccess.Player.gameObject.GetComponentInChildren<PlayerHealth>();
            planePlayer.gameObject.AddComponent<PlayerAttribute>();
            HudManager.Instance.SubGemFromPlayer(ph);

            BaseEnemyAI.enemyTakeDamage = true;

            PlayerHealth.playerCanDead = true;
            // The 8 is replaced at once by 4 / aspect, which keeps the visible width at 8 units;
            // for example, aspect 0.5 gives size 8 and aspect 0.45 gives about 8.89.
            mainCamera.orthographicSize = 8f;
            mainCamera.orthographicSize = 4f / Camera.main.aspect;
            SgkSingleton<PoolCloud>.Instance.SetDefaultSpeed();

            pc.SetupLimitCameraControl();
            ph.Live = 3;
            ph.SetupShieldAndSkill();
            ps.StartBaseShoting();
            TinyTeam.UI.TTUIPage.ShowPage<UIInGame>();
            // Endless mode starts by enabling objectEndless; otherwise the first wave is requested
            // after 0.25 s.
            if(IsEndLess){
                LeanTween.delayedCall(0.25f, () =>
                {
                    objectEndless.SetActive(true);

                });
            }
            else{
                LeanTween.delayedCall(0.25f, () =>{
                    SgkSingleton<LevelManagerCore>.Instance.NextWave();
                });
             }
        });

    }
    void ReadyGameState()
    {
        // keyA 0 selects the magnet buff: the box becomes a square with side rangeBuffMagnetic.
        if (keyA == 0)
        {
            ps.boxMagnetic.size = Vector2.one * PersistentSingleton<AchievementBuffRewarder>.Instance.dataBuff.rangeBuffMagnetic;
        }


        // Flies the plane from y = -11 to -4.25 in 1.25 s. The buy-item page and the Escape
        // listener appear only after it arrives.
        planePlayer.DOMove(new Vector3(0, -4.25f, 0), 1.25f).OnComplete(() =>
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIBuyItem>();

            if (PlayerPrefs.GetInt(tag_first_play_game) != 0)
            {
                // Polls Escape every frame; AddTo(this) also ends the subscription when this
                // component is destroyed.
                disEsc = Observable.EveryUpdate().Subscribe(_ =>
                    {
                        if (stateGame == StateGame.RunningGame || stateGame == StateGame.PauseGame)
                        {
                            if (Input.GetKeyDown(KeyCode.Escape))
                            {
                                Debug.Log("PAUSE GAME");
                                // Escape pauses a running game and unpauses a paused one,
                                // however it was paused.
                                if (stateGame == StateGame.RunningGame)
                                {
                                    PauseGame();
                                }
                                else
                                {

                                    UnPauseGame();
                                }
                            }
                        }
                        else if (stateGame == StateGame.ReadyGame)
                        {
                            // In the ready state Escape starts the level, except in endless mode,
                            // which starts on its own below.
                            if (!IsEndLess){
                                if (Input.GetKeyDown(KeyCode.Escape))
                                {
                                    Fighter();
                                }   
                            }
                            
                        }
                    })
                    .AddTo(this);
            }
            // Endless mode has no buy-item step: the page just opened is closed and play starts at
            // once.
            if(IsEndLess){
                TinyTeam.UI.TTUIPage.ClosePage<UIBuyItem>();
                Fighter();
            }

        });
    }

    void OnDestroy()
    {
        // Pairs with the SubGemFromPlayer calls in RunningGameState and TestModeState.
        HudManager.Instance.UnsubcribeGemFromPlayer(ph);
    }


    /// <summary>
    /// Starts play: sets lives and unlocks movement, then after the camera zoom sets the gun level
    /// and requests the first wave.
    /// </summary>
    void RunningGameState()
    {
        HudManager.Instance.SubGemFromPlayer(ph);
        TinyTeam.UI.TTUIPage.ShowPage<UIInGame>();
        if(IsEndLess && IsEventLevel){
            ChangeIconItemGem.Instance.ChangeIcon(1);
        }
        else{
            ChangeIconItemGem.Instance.ChangeIcon(0);
        }
        if(IsEndLess){
            ph.Live = 1;
        }
        else{
            // ControlOneMoreLives maps to lives: 0 gives 1, 1 gives 2, and 2 or more gives 3. Any
            // other nonzero value below 2, such as -1, also gives 2.
            int controlModePlaneReSpawns = PlayerPrefs.GetInt("ControlOneMoreLives");
                if (controlModePlaneReSpawns != 0)
                {
                    if (controlModePlaneReSpawns >= 2)
                    {
                        ph.Live = 3;
                    }
                    else
                    {
                        ph.Live = 2;
                    }
                }
                else
                {
                    ph.Live = 1;
                }
        }
        ph.playerCanTakeDamage = true;
        ZenveZa.QuickAccess.Player.Move.LockMove = false;
        ph.SetupShieldAndSkill();
        ps.stateGunLevel = PlayerState.StateGunLevel.Normal;
        SgkSingleton<PoolCloud>.Instance.SetDefaultSpeed();

        // The zoom waits 0.5 s and then lasts 0.55 s, so guns and waves start about 1.05 s after
        // this call at normal timeScale.
        mainCamera.DOOrthoSize(endSizeCamera, 0.55f).SetDelay(0.5f).OnComplete(() =>
        {
            if(!IsEndLess){
                // ControlMaxPowerUp == 1 forces gun level 4. Otherwise keyA == 1 uses the buff's
                // levelBuffMaxPowerDamage, and anything else gives 0. Endless mode always uses 0.
                if (PlayerPrefs.GetInt("ControlMaxPowerUp") == 1)
                {

                    ps.LevelGunNumber = 4;
                }
                else
                {
                    if (keyA == 1)
                    {
                        ps.LevelGunNumber = PersistentSingleton<AchievementBuffRewarder>.Instance.dataBuff.levelBuffMaxPowerDamage;
                    }
                    else
                    {
                        ps.LevelGunNumber = 0;
                    }
    
                }
            }
            else{
                ps.LevelGunNumber = 0;
            }
            ps.gunManagerMissile.ActiveGunController();
            
            pc.SetupLimitCameraControl();
            // Both branches request the next wave after 0.25 s.
            if(IsEndLess && IsEventLevel){
                LeanTween.delayedCall(0.25f, () =>
                {
                    SgkSingleton<LevelManagerCore>.Instance.NextWave();
                });
            }
            else{
                LeanTween.delayedCall(0.25f, () =>
                {
                    SgkSingleton<LevelManagerCore>.Instance.NextWave();
                });
            }
        });

    }
    /// <summary>
    /// Reached from EndLevel on defeat. The plane is locked and moved off-screen to y = -11. After
    /// the slow motion plus 0.65 s, the run either ends or, once per scene load, offers a reborn.
    /// </summary>
    void PlayerDeadState()
    {
        ZenveZa.QuickAccess.Player.Move.LockMove = true;
        ps.transform.position = new Vector3(0, -11f, 0);
        if (PlayerPrefs.GetInt(tag_first_play_game) == 0)
        {
            ps.PlayerDead(); 
            LeanTween.delayedCall(PersistentSingleton<TimeManager>.Instance.slowdownLength + 0.65f, () =>
            {
                PersistentSingleton<TimeManager>.Instance.StopSlowMotion();
                stateGame = StateGame.LoseGame;
                StateGameSwitched(stateGame);

            });
        }
        else
        {
            // rebornPlane marks that the offer was used. The first death shows UICountinueReborn
            // and freezes time; any later death goes to LoseGame.
            if (!rebornPlane)
            {
                rebornPlane = true;
                ps.PlayerDead();
                LeanTween.delayedCall(PersistentSingleton<TimeManager>.Instance.slowdownLength + 0.65f, () =>
                {
                    PersistentSingleton<TimeManager>.Instance.StopSlowMotion();
                    TinyTeam.UI.TTUIPage.ShowPage<UICountinueReborn>();
                    TimerPause();

                });
            }
            else
            {
                ps.PlayerDead();
                LeanTween.delayedCall(PersistentSingleton<TimeManager>.Instance.slowdownLength + 0.65f, () =>
                {
                    PersistentSingleton<TimeManager>.Instance.StopSlowMotion();
                    stateGame = StateGame.LoseGame;
                    StateGameSwitched(stateGame);
                });
            }
            // Bullets in PoolBullet are cleared only on this path, where the first-play flag is
            // set.
            PoolManager.Pools["PoolBullet"].DespawnAll();
        }


    }
    /// <summary>
    /// Declines the reborn offer: restores the time frozen by PlayerDeadState, then ends the run
    /// after 0.35 s.
    /// </summary>
    public void ProcessCoolDown()
    {
        TimerUnPauser();
        LeanTween.delayedCall(0.35f, () =>
        {
            stateGame = StateGame.LoseGame;
            StateGameSwitched(stateGame);
        });

    }
    void LoseGameState()
    {
        {
            DataEntitySys.Instance.playlistBgCtrl.TriggerPlaylistClip(namePlayMusicBackground);
            if (disEsc != null)
            {
                disEsc.Dispose();
            }
            MasterAudio.PlaySound("EndGameVicDefeat");
            // Defeat effect spawned at (2, 1.5) from the NotifyInGame pool.
            PoolManager.Pools["NotifyInGame"].Spawn(uiDefeat, new Vector3(2f, 1.5f), Quaternion.identity);
            ps.StopAllStateShottingPlayer();


            PoolManager.Pools["PlayerPool"].DespawnAll();
            HudManager.gameState = 1;
            // HudManager statics are filled here, before the result page opens 1.5 s later.
            GetResultEndLevel();


            LeanTween.delayedCall(1.5f, () =>
            {

                TinyTeam.UI.TTUIPage.ShowPage<UIResultLevel>();
            });

            // The mode name joins the level and wave names with an underscore, for example
            // "L3_W2".
            string modeName = MapLevel.nameLevel + "_" + WaveDesign.nameWave;
            FirebaseLogger.LogLevelFail(MapLevel.levelIDSave, modeName, DataEntitySys.Instance.dataPlayer.ControlModeCompain);
            PersistentSingleton<PopupAutoManager>.Instance.numberDeadInSession++;

        }
    }

    /// <summary>
    /// Starts the victory sequence as a MEC coroutine cancelled with this gameObject. It then turns
    /// every enemy bullet on screen into an ItemGems2 pickup at that bullet's position.
    /// </summary>
    void WinGameState()
    {
        DataEntitySys.Instance.playlistBgCtrl.TriggerPlaylistClip(namePlayMusicBackground);
        Timing.RunCoroutine(_StateWinStateExecute().CancelWith(gameObject));
        string nameItem = "ItemGems2";
        string nameBullet = "EnemyBullet";

        GameObject[] enemyBullets = GameObject.FindGameObjectsWithTag(nameBullet);

        // The array is a snapshot from FindGameObjectsWithTag, so despawning does not shift it.
        // Each tagged bullet must carry a WwBullet component.
        for (int i = enemyBullets.Length - 1; i >= 0; i--)
        {
            PoolManager.Pools["ItemPool"].Spawn(nameItem, enemyBullets[i].transform.position, Quaternion.identity);
            enemyBullets[i].GetComponent<WwBullet>().DespawnBullet();
        }
        FirebaseLogger.LogLevelComplete(MapLevel.levelIDSave, DataEntitySys.Instance.dataPlayer.ControlModeCompain);

    }
    /// <summary>
    /// Timed outro. It stops shooting, pickups and damage and sets the 45 x 45 magnet box, then
    /// waits the slow motion plus 0.5 s before showing the victory effect and flying the plane out.
    /// </summary>
    IEnumerator<float> _StateWinStateExecute()
    {


        ps.StopAllStateShottingPlayer();
        PlayerHealth.PlayerCanTakeItem = false;
        ph.playerCanTakeDamage = false;

        ps.boxMagnetic.size = maxBoxMagnetic;
        yield return Timing.WaitForSeconds(PersistentSingleton<TimeManager>.Instance.slowdownLength + 0.5f);

        ZenveZa.QuickAccess.Player.Move.LockMove = true;
        MasterAudio.PlaySound("EndGameVicDefeat");
        PoolManager.Pools["NotifyInGame"].Spawn(uiVictory, new Vector3(2f, 1.5f), Quaternion.identity);
        PersistentSingleton<TimeManager>.Instance.StopSlowMotion();

        // Moves the plane 3 units down from where it is, then records victory and results. It then
        // flies to this object's own y + 10 before despawning and opening the result page.
        planePlayer.DOMoveY(-3f, 0.7f).SetRelative().OnComplete(() =>
        {
            HudManager.gameState = HudManager.GameState.Victory;
            GetResultEndLevel();
            planePlayer.DOMoveY(transform.position.y + 10f, 0.7f).OnComplete(() =>
            {
                PoolManager.Pools["PlayerPool"].DespawnAll();
                TinyTeam.UI.TTUIPage.ShowPage<UIResultLevel>();
            });
        });

    }

    /// <summary>
    /// Set by the first death that offers a reborn and never cleared in this class, so a new scene
    /// load is needed to offer it again.
    /// </summary>
    bool rebornPlane;
    /// <summary>
    /// a == 0 pays with gems, a == 1 shows a rewarded video, and other values do nothing. The gem
    /// price depends on ControlModeCompain: 0 costs 1000, 1 costs 1500, 2 costs 2000, and any other
    /// mode leaves the price at 0. With too few gems nothing happens.
    /// </summary>
    public void UseRebornPlane(int a)
    {

        FirebaseLogger.LogButtonClick("InGame", "Reborn_Player");
        if (a == 0)
        {
            Debug.Log("Buy Gems");
            int controlMode = DataEntitySys.Instance.dataPlayer.ControlModeCompain;
            int priceReborn = 0;
            if (controlMode.Equals(0))
            {
                priceReborn = 1000;
            }
            else if (controlMode.Equals(1))
            {
                priceReborn = 1500;
            }
            else if (controlMode.Equals(2))
            {
                priceReborn = 2000;
            }
            if (DataEntitySys.Instance.dataPlayer.currentGems >= priceReborn)
            {
                DataEntitySys.Instance.dataPlayer.currentGems -= priceReborn;
                DataEntitySys.Instance.SaveEntityPlayer();
                RebornPlane(1);
            }
        }
        else if (a == 1)
        {
            Debug.Log("Free ADS");
            CreateVideoADSFreeRebornPlane();
        }
    }

    /// <summary>
    /// Tells the rewarder to expect reward code 1 before the video is shown; this method does not
    /// call RebornPlane itself.
    /// </summary>
    void CreateVideoADSFreeRebornPlane()
    {
        PersistentSingleton<AchievementBuffRewarder>.Instance.GetFreeGemWithVideoReward(1);
        IronSource.Agent.showRewardedVideo();
        FirebaseLogger.LogVideoShowStart(MapLevel.levelIDSave, "Admob", "InGame", "Reborn_Player");
    }


    /// <summary>
    /// keyReborn 1 revives the player; any other value ends the run as LoseGame. Time is restored
    /// first in both cases.
    /// </summary>
    public void RebornPlane(int keyReborn)
    {

        TimerUnPauser();
        if (keyReborn == 1)
        {
            stateGame = StateGame.RunningGame;
            // EndLevel unsubscribed itself on the defeat, so it is added back for the next end
            // event.
            LevelManager.OnGameStateChange += EndLevel;

            TinyTeam.UI.TTUIPage.ShowPage<UIInGame>();
            ph.Live = 0;
            ps.PlayerReborn();
            // Moves the plane 5.5 units up from where it is over 0.59 s; movement and enemy damage
            // return only when it arrives.
            ps.transform.DOMoveY(5.5f, 0.59f).SetRelative().OnComplete(() =>
            {
                ZenveZa.QuickAccess.Player.Move.LockMove = false;
                BaseEnemyAI.enemyTakeDamage = true;
            });

            MasterAudio.PlaySound(soundReborn);
        }

        else
        {
            stateGame = StateGame.LoseGame;
            StateGameSwitched(stateGame);

        }
    }



    /// <summary>
    /// Starts play from the ready state. Called by the Escape listener, by endless mode, and open
    /// for UI calls.
    /// </summary>
    public void Fighter()
    {
        stateGame = StateGame.RunningGame;
        StateGameSwitched(stateGame);
    }


    /// <summary>
    /// Also called by the Escape listener and OnApplicationPause.
    /// </summary>
    public void PauseGame()
    {
        stateGame = StateGame.PauseGame;
        StateGameSwitched(stateGame);
        FirebaseLogger.LogButtonClick("InGame", "Pause");

        MasterAudio.PlaySound("Clicks_button");

        GC.Collect();

    }

    public void UnPauseGame()
    {

        // Reverses the pause panel's named tweens before the 0.65 s unpause delay starts.
        DOTween.PlayBackwards("PANEL_TITLE_LEVEL");
        DOTween.PlayBackwards("PAUSE_CONTINUE");
        DOTween.PlayBackwards("PAUSE_REPLAY");
        DOTween.PlayBackwards("PAUSE_HOME");
        DOTween.PlayBackwards("PAUSE_MUSIC");
        DOTween.PlayBackwards("PAUSE_CONTROL");
        stateGame = StateGame.UnPauseGame;
        StateGameSwitched(stateGame);

        SkillCallSupport.tweenTimerBomb.PlayForward();



        MasterAudio.PlaySound("Clicks_button");


    }

    /// <summary>
    /// Leaves for the menu. Time is restored first because the game may be paused at timeScale 0,
    /// and the mixer is muted for the transition.
    /// </summary>
    public void GoBackMenu()
    {
        MoreMountains.Tools.Singleton<SettingsManager>.Instance.noTouch.SetActive(true);
        if (disEsc != null)
        {
            disEsc.Dispose();
        }
        TimerUnPauser();
        MasterAudio.PersistentAudioSettings.MixerVolume = 0f;
        LevelManager.OnGameStateChange -= EndLevel;
        HomeManager.keyAutoGoSelectLevel = 0;
        loadingManager.LoadLevel("Menu");
        FirebaseLogger.LogButtonClick("InGame", "Home");
        GC.Collect();


    }


    /// <summary>
    /// Reloads the level, showing an interstitial first only when Sessions_Play has reached 8,
    /// ControlAdsFullScreen is 0 and an ad is ready; the counter resets to 1 once it reaches 8. The
    /// ad-closed event is hooked first so that closing the ad triggers the reload.
    /// </summary>
    public void ReplayLevel()
    {
        MoreMountains.Tools.Singleton<SettingsManager>.Instance.noTouch.SetActive(true);
        IronSourceEvents.onInterstitialAdClosedEvent += CheckReplay;
        int controlAdsCountPlay = PlayerPrefs.GetInt("Sessions_Play", 0);
        if (controlAdsCountPlay < 8)
        {
            ReloadScene();
        }
        else
        {
            controlAdsCountPlay = 1;
            PlayerPrefs.SetInt("Sessions_Play", controlAdsCountPlay);
            if (PlayerPrefs.GetInt("ControlAdsFullScreen") == 0)
            {
                if (IronSource.Agent.isInterstitialReady())
                {
                    IronSource.Agent.showInterstitial();
                    FirebaseLogger.LogShowFullScreenAds("Admob", "InGame");
                }
                else
                {
                    ReloadScene();
                }
            }
            else
            {
                ReloadScene();
            }
        }
        LevelManager.OnGameStateChange -= EndLevel;
        FirebaseLogger.LogButtonClick("InGame", "Replay_Level");

    }
    void CheckReplay()
    {
        ReloadScene();
    }

    /// <summary>
    /// Restores time and mutes audio, then reloads the active scene through the loading manager.
    /// After 0.1 s it requests the next interstitial and unhooks CheckReplay, so a later ad close
    /// does not reload again.
    /// </summary>
    void ReloadScene()
    {
        if (disEsc != null)
        {
            disEsc.Dispose();
        }
        TimerUnPauser();
        MasterAudio.PersistentAudioSettings.MixerVolume = 0f;
        GC.Collect();

        LeanTween.delayedCall(0.1f, () =>
        {
            IronSource.Agent.loadInterstitial();

            IronSourceEvents.onInterstitialAdClosedEvent -= CheckReplay;
        });

		loadingManager.LoadLevel(SceneManager.GetActiveScene().name);

    }

    /// <summary>
    /// Adds the special gems collected this run to saved player data and saves it. It then copies
    /// the scene name, level id and ordinary gem count into HudManager statics.
    /// </summary>
    void GetResultEndLevel()
    {
        DataEntitySys.Instance.dataPlayer.currentGemSpecial += ph.ValueCGemSpecial;
        DataEntitySys.Instance.SaveEntityPlayer();
        HudManager.nameLevel = (SceneManager.GetActiveScene().name);
        HudManager.level = idLevel;
        HudManager.GemsReceived = ph.ValueCGems;
    }
    public void SwitchControlPlane()
    {
        pc.SetSpeedControl();
    }
    /// <summary>
    /// Sound played through MasterAudio when the plane is reborn.
    /// </summary>
    string soundReborn = "HoiSinh";

    /// <summary>
    /// Zero has no handler in StateGameSwitched. UnPauseGame is a passing state that lasts only
    /// until its delayed call sets RunningGame.
    /// </summary>
    public enum StateGame
    {
        Zero,
        TestMode,
        ReadyGame,
        RunningGame,
        PauseGame,
        UnPauseGame,
        PlayerDead,
        LoseGame,
        WinGame
    }
}
