/*
 * Builds the end-of-level results screen and credits the run's rewards. On Awake a coroutine reads
 * the outcome, totals scored kills against spawned enemies and, for campaign victories, awards
 * mission stars for the current difficulty mode and saves them per level. It finishes by calling
 * StateResultGame, which picks a presentation coroutine from the outcome and the endless and event
 * flags. That coroutine animates the victory or defeat panel, counts up kills, gems and score, and
 * credits gems through AcceptResult, which also saves the player. The star and bonus-mission
 * counts from rating feed the bonus gems, achievements and the daily mission check, and a
 * rewarded-ad callback doubles gems by crediting the difference again.
 */
using System;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using Sandbox.Level;
using ZenveZa;
using Spine.Unity;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Firebase.Analytics.FirebaseAnalytics;

public class ResultManager : Singleton<ResultManager>
{
    /// <summary>
    /// Victory widgets. The normal and event panels share labelVictory and iconX2Double.
    /// </summary>
    public PanelVictory victoryC;

    [Serializable]
    public class PanelVictory
    {
        public GameObject panelVictory;
        public GameObject panelVictoryEvent;
        public Text txtRsKill;
        public Text txtRsGems;
        public Text txtRsBouusGem;
        public Text txtRsTotalGem;
        public Text txtRsScore;
        public GameObject labelVictory;
        public GameObject iconX2Double;
    }


    /// <summary>
    /// Defeat widgets. txtRsGem is also the target of the doubling count-up when the victory panel
    /// is not active.
    /// </summary>
    public PanelDefeat defeatD;

    [Serializable]
    public class PanelDefeat
    {
        public GameObject panelDefeat;
        public GameObject panelDefeatEvent;
        public Text txtRsKill;
        public Text txtRsGem;
        public Text txtRsScore;
        public GameObject labelDefeat;
        public GameObject iconX2Double;
    }

    public enum ResultGame
    {
        Victory,
        Defeat
    }


    /// <summary>
    /// Set from HudManager.gameState when rating starts. Any state other than Victory counts as
    /// Defeat.
    /// </summary>
    public ResultGame resultGame;
    public GameObject[] starRewardObj;
    public GameObject btnDoubleGems;
    public GameObject btnHome;
    public GameObject btnContinue;
    public GameObject btnReplay;
    public GameObject btnUpgradeSys;

    /// <summary>
    /// Stars for this run in the current mode. It stays 0 for endless levels and for campaign
    /// defeats, and is read by the achievement and daily-mission checks.
    /// </summary>
    private int star;

    /// <summary>
    /// Daily mission type read from PlayerPrefs. CheckMissionComplete compares it against 0 to 6.
    /// </summary>
    private int keyMission;

    [Header("Button Double Gem")]
    public Text txtGemEarned;
    public Text txtGemAfterDouble;
    public Color textColorDobuleGem;

    public RateStarInBuyItemUI rateStarScript;

    private int numberEnemyKilled;
    /// <summary>
    /// Gems last passed to AcceptResult, which is the base that RewardAdsDoubleComplete doubles.
    /// </summary>
    private int totalGemReceived;

    /// <summary>
    /// Counts only missions passed for the first time in this run. Missions passed earlier add a
    /// star but no bonus gems.
    /// </summary>
    private int numberBonusMission;

    public int keyEndGameState = -1;

    private int a;
    private int b;
    private int c;
    public UnityEvent animationVictory;

    /// <summary>
    /// Spawned scored enemies, stored by _ScoreForVictory so the "kill all" daily mission can
    /// compare against it.
    /// </summary>
    private int totalEnemyWin;

    public GameObject panelRating;

    protected override void Awake()
    {
        base.Awake();
        // Runs before the rating coroutine starts, so the star widget is computed from the rating
        // saved by earlier runs. _ScoreForVictory calls it again after this run's rating has been
        // saved.
        rateStarScript.CalculateRatingBonusMission();
        Timing.RunCoroutine(this._CalculateRatingStar().CancelWith(this.gameObject));
    }

    /// <summary>
    /// Rewarded-ad callback. It resumes coroutines tagged "TimerAutoGoMenu", hides the button, and
    /// credits the extra half of the doubled amount.
    /// </summary>
    public void RewardAdsDoubleComplete()
    {
        Timing.ResumeCoroutines("TimerAutoGoMenu");
        btnDoubleGems.SetActive(false);
        // Example: 40 gems credited earlier makes totalGemReceived 80. AcceptResult(40) then adds
        // 40 more, so the player gains 80 in total. The panel counts up from 40 to 80.
        int numberBeforeMutiple2 = totalGemReceived;
        totalGemReceived *= 2;

        // Computed before AcceptResult adds the extra gems, from the balance as it stands at this
        // point.
        var totalGem = DataEntitySys.Instance.dataPlayer.currentGems + totalGemReceived;
        FirebaseLogger.LogCoinChange("Gem", totalGemReceived, totalGem, FirebaseLogger.COIN_CHANGE_TYPE_VIEW_VIDEO);
        // The victory panel being active in the hierarchy is what selects which icon and text show
        // the doubled amount.
        if (victoryC.panelVictory.activeInHierarchy)
        {
            victoryC.iconX2Double.SetActive(true);

            victoryC.txtRsTotalGem.DOTextInt(numberBeforeMutiple2, totalGemReceived, .5f);

            AcceptResult(totalGemReceived - numberBeforeMutiple2);
        }
        else
        {
            defeatD.iconX2Double.SetActive(true);
            defeatD.txtRsGem.DOTextInt(numberBeforeMutiple2, totalGemReceived, .5f);

            AcceptResult(totalGemReceived - numberBeforeMutiple2);
        }
    }

    /// <summary>
    /// Rating pass. It must finish before presentation because it fills star and
    /// numberBonusMission, and it calls StateResultGame only as its last step.
    /// </summary>
    IEnumerator<float> _CalculateRatingStar()
    {
        // The key is read here so that CheckMissionComplete, which runs later during victory
        // presentation, sees it.
        keyMission = PlayerPrefs.GetInt("KeyMission");

        if (HudManager.gameState == HudManager.GameState.Victory)
        {
            resultGame = ResultGame.Victory;
        }
        else
        {
            resultGame = ResultGame.Defeat;
        }


        // Sums every kill entry except the "NOT_SCORE" key. It waits one frame per entry, so a
        // dictionary with n entries spreads over n frames.
        int killed = 0;
        foreach (KeyValuePair<string, int> item in LevelManager.enemyKilled)
        {
            if (!item.Key.Equals("NOT_SCORE"))
            {
                killed += item.Value;
            }

            yield return Timing.WaitForOneFrame;
        }


        // A negative total is clamped so it cannot be compared as fewer-than-zero kills.
        if (killed < 0)
        {
            killed = 0;
        }

        // Spawned enemies are summed in one frame, without the per-entry wait used for kills.
        int totalEnemy = 0;
        foreach (var e in LevelManager.enemySpawned)
        {
            if (e.Key.Equals("NOT_SCORE"))
            {
                continue;
            }
            totalEnemy += e.Value;
        }

        // Endless levels skip star rating entirely and end with star 0.
        if (!Singleton<SetupDataLevel>.Instance.IsEndLess)
        {
            
            if (resultGame == ResultGame.Victory)
            {
                // A fresh DataLevel keyed by the level ID is filled from PlayerPrefs, so the flags
                // below reflect earlier runs.
                DataLevel dataLevel = new DataLevel();
                dataLevel.Number = Singleton<SetupDataLevel>.Instance.levelProcessScript.IDLevel;
                Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(dataLevel);

                // Modes 0, 1 and 2 each keep their own mission flags and rating field. Any other
                // value awards no stars and saves the level unchanged.
                if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(0))
                {
                    // Only mode 0 marks the level as unlocked.
                    dataLevel.unlock = true;
                    // Winning alone passes mission one. The first time it also counts toward bonus
                    // gems.
                    if (!dataLevel.missionOnePass)
                    {
                        numberBonusMission++;
                        star++;
                        dataLevel.missionOnePass = true;
                    }
                    else
                    {
                        star += 1;
                    }

                    // Mission two needs every scored enemy killed. Example: 20 killed of 20
                    // spawned passes; 19 of 20 leaves the flag false and adds no star.
                    if (!dataLevel.missionTwoPass)
                    {
                        if (killed.Equals(totalEnemy))
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionTwoPass = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    // Mission three needs the player not to have been shot down this run.
                    if (!dataLevel.missionThreePass)
                    {
                        if (!HudManager.HasShootDown)
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionThreePass = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    // Example: mission one passed earlier, and this run kills all enemies but gets
                    // shot down. That gives star 2, numberBonusMission 1, and ratingStar saved as
                    // 2. The rating equals the number of missions passed across all runs.
                    dataLevel.ratingStar = star;
                }
                else if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(1))
                {
                    if (!dataLevel.missionOnePass2)
                    {
                        numberBonusMission++;
                        star++;
                        dataLevel.missionOnePass2 = true;
                    }
                    else
                    {
                        star += 1;
                    }

                    if (!dataLevel.missionTwoPass2)
                    {
                        if (killed.Equals(totalEnemy))
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionTwoPass2 = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    if (!dataLevel.missionThreePass2)
                    {
                        if (!HudManager.HasShootDown)
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionThreePass2 = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    dataLevel.ratingStar2 = star;
                }
                else if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(2))
                {
                    if (!dataLevel.missionOnePass3)
                    {
                        numberBonusMission++;
                        star++;
                        dataLevel.missionOnePass3 = true;
                    }
                    else
                    {
                        star += 1;
                    }

                    if (!dataLevel.missionTwoPass3)
                    {
                        if (killed.Equals(totalEnemy))
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionTwoPass3 = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    if (!dataLevel.missionThreePass3)
                    {
                        if (!HudManager.HasShootDown)
                        {
                            numberBonusMission++;
                            star++;
                            dataLevel.missionThreePass3 = true;
                        }
                    }
                    else
                    {
                        star += 1;
                    }

                    dataLevel.ratingStar3 = star;
                }
                // Started once the stars are counted and before the save, so the achievement check
                // reads this run's star and the rating stored before it.
                Timing.RunCoroutine(this._CheckAchievemntGatherStar().CancelWith(this.gameObject));
                Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Save(dataLevel);
            }
        }
        else
        {
            // Redundant with the field default for a fresh object, but it makes the endless result
            // explicit.
            star = 0;
        }

        // Waits one frame after the save before presentation starts.
        yield return Timing.WaitForOneFrame;
        StateResultGame();
    }

    /// <summary>
    /// Achievement key 3 receives this run's star count. Key 2 fires once per level and mode, when
    /// the stored rating was not 3 and this run reaches 3.
    /// </summary>
    IEnumerator<float> _CheckAchievemntGatherStar()
    {
        if (!Singleton<SetupDataLevel>.Instance.IsEndLess)
        {
            var controlMode = DataEntitySys.Instance.dataPlayer.ControlModeCompain;
            // Loads the level record again instead of sharing the caller's object. That is why it
            // runs before the caller saves.
            DataLevel dataLevel = new DataLevel();
            dataLevel.Number = Singleton<SetupDataLevel>.Instance.levelProcessScript.IDLevel;
            Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(dataLevel);

            PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(3, star);
            if (controlMode.Equals(0))
            {
                if (dataLevel.ratingStar != 3 && star == 3)
                {
                    PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(2, 1);
                }
            }
            else if (controlMode.Equals(1))
            {
                if (dataLevel.ratingStar2 != 3 && star == 3)
                {
                    PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(2, 1);
                }
            }
            else if (controlMode.Equals(2))
            {
                if (dataLevel.ratingStar3 != 3 && star == 3)
                {
                    PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(2, 1);
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Endless levels that are not events start no presentation coroutine. Endless event levels use
    /// the event panels. Every non-endless level uses the standard panels, whatever its event flag.
    /// </summary>
    void StateResultGame()
    {
        if (resultGame == ResultGame.Victory)
        {
            if (Singleton<SetupDataLevel>.Instance.IsEndLess && !Singleton<SetupDataLevel>.Instance.IsEventLevel)
            {
                
            }
            else if(Singleton<SetupDataLevel>.Instance.IsEndLess && Singleton<SetupDataLevel>.Instance.IsEventLevel)
            {
                Timing.RunCoroutine(this._ScoreForVictoryEvent().CancelWith(this.gameObject));
            }
            else
            {
                Timing.RunCoroutine(this._ScoreForVictory().CancelWith(this.gameObject));
            }
        }
        else if (resultGame == ResultGame.Defeat)
        {
            if (Singleton<SetupDataLevel>.Instance.IsEndLess && !Singleton<SetupDataLevel>.Instance.IsEventLevel)
            {
                
            }
            else if (Singleton<SetupDataLevel>.Instance.IsEndLess && Singleton<SetupDataLevel>.Instance.IsEventLevel)
            {
                Timing.RunCoroutine(this._ScoreForDefeatEvent().CancelWith(this.gameObject));
            }
            else
            {
                Timing.RunCoroutine(this._ScoreForDefeat().CancelWith(this.gameObject));
            }
        }
    }

    /// <summary>
    /// Event victory. It adds a fixed 100 special gems and saves before any animation plays, then
    /// hands the event summary its value.
    /// </summary>
    IEnumerator<float> _ScoreForVictoryEvent()
    {

        Singleton<SumaryEventManager>.Instance.panelEvent.SetActive(true);
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial += 100;
        PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
        
        victoryC.panelVictoryEvent.SetActive(true);
        victoryC.labelVictory.SetActive(true);
        SkeletonGraphic sg = victoryC.labelVictory.GetComponent<SkeletonGraphic>();
        // Plays "start" once, then loops "idle" on the same track.
        sg.AnimationState.SetAnimation(0, "start", false);
        sg.AnimationState.AddAnimation(0, "idle", true, 0);

        // The 0.7 second wait lets the label's start animation show before animationVictory
        // listeners run.
        yield return Timing.WaitForSeconds(0.7f);
        animationVictory.Invoke();
            
        Singleton<SumaryEventManager>.Instance.RunAnimation(Singleton<SetupDataLevel>.Instance.ph.ValueCGemSpecial);
    }

    /// <summary>
    /// Event defeat. The first time it runs it sets the "FirstPlayGame" flag, resets currentPlane
    /// to 0, saves, and shows the first-play panel instead of the defeat summary.
    /// </summary>
    IEnumerator<float> _ScoreForDefeatEvent()
    {
        if (PlayerPrefs.GetInt("FirstPlayGame") == 0)
        {
            PlayerPrefs.SetInt("FirstPlayGame", 1);
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane = 0;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<SumaryEventManager>.Instance.panelEventFistGamePlay.SetActive(true);
        }
        else
        {
            Singleton<SumaryEventManager>.Instance.panelEvent.SetActive(true);
            defeatD.panelDefeatEvent.SetActive(true);
            defeatD.labelDefeat.SetActive(true);
            SkeletonGraphic sg = defeatD.labelDefeat.GetComponent<SkeletonGraphic>();
            sg.AnimationState.SetAnimation(0, "start", false);
            sg.AnimationState.AddAnimation(0, "idle", true, 0);

            yield return Timing.WaitForSeconds(0.7f);

            Singleton<SumaryEventManager>.Instance.RunAnimation(Singleton<SetupDataLevel>.Instance.ph.ValueCGemSpecial);
        }
    }

    /// <summary>
    /// Standard victory presentation. It recounts kills and spawns, animates the label, and then
    /// chains the count-up tweens that credit gems and reveal the buttons.
    /// </summary>
    IEnumerator<float> _ScoreForVictory()
    {
        int killed = 0;
        foreach (KeyValuePair<string, int> item in LevelManager.enemyKilled)
        {
            if (!item.Key.Equals("NOT_SCORE"))
            {
                killed += item.Value;
            }

            yield return Timing.WaitForOneFrame;
        }


        if (killed < 0)
        {
            killed = 0;
        }

        int totalEnemy = 0;
        foreach (var e in LevelManager.enemySpawned)
        {
            if (e.Key.Equals("NOT_SCORE"))
            {
                continue;
            }
            totalEnemy += e.Value;
        }

        // Stored for CheckMissionComplete, which compares it against totalEnemyWin.
        numberEnemyKilled = killed;


        yield return Timing.WaitForOneFrame;
        victoryC.panelVictory.SetActive(true);

        victoryC.labelVictory.SetActive(true);
        var sg = victoryC.labelVictory.GetComponent<SkeletonGraphic>();
        sg.AnimationState.SetAnimation(0, "start", false);
        sg.AnimationState.AddAnimation(0, "idle", true, 0);
        yield return Timing.WaitForSeconds(.7f);

        animationVictory.Invoke();

        yield return Timing.WaitForSeconds(.4f);
        // Computed from this run's conditions alone, in the same way as the mission checks.
        var starRating = 1;
        if (killed.Equals(totalEnemy))
        {
            starRating++;
        }

        if (!HudManager.HasShootDown)
        {
            starRating++;
        }
            
            
        ProCamera2DShake.Instance.Shake("ShakeHitStar");
        yield return Timing.WaitForSeconds(.5f);
            
        // Runs after the rating coroutine has saved this run's stars.
        rateStarScript.CalculateRatingBonusMission();
        rateStarScript.CalculateStar();
        
        // Achievement key 5 receives the clamped count of scored kills.
        PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(5, killed);

        var totalGem = HudManager.GemsReceived;
        // Bonus equals the mode's per-mission reward times the missions newly passed. Example: 10
        // per mission with 2 new missions gives 20.
        var bonusGem = GetGemBonusMission() * numberBonusMission;
        totalEnemyWin = totalEnemy;
        // Needs totalEnemyWin and numberEnemyKilled set above; CheckMissionComplete reads both.
        ProcessDailyMission();
        yield return Timing.WaitForOneFrame;

        // The count-ups are chained through OnComplete: kills first, then gems and bonus together.
        // Crediting, the score and the buttons follow only when the bonus tween ends.
        var seqTweenScore = victoryC.txtRsKill.DOTextInt(0, numberEnemyKilled, .5f, x => $"{x} / {totalEnemy}").OnComplete(() =>
            {
                var seqGem = victoryC.txtRsGems.DOTextInt(0, totalGem, .5f);
                    
                var seqBonusGem = victoryC.txtRsBouusGem.DOTextInt(0, bonusGem, .5f).OnComplete(() =>
                {
                    // Example: 120 collected plus 20 bonus shows 140 and credits 140 once through
                    // AcceptResult.
                    totalGem += bonusGem;
                    victoryC.txtRsTotalGem.text = totalGem.ToString();
                    AcceptResult(totalGem);
                    var seqScore = victoryC.txtRsScore.DOTextInt(0, ZenveZa.LevelManager.Score, .5f).OnComplete(() =>
                    {
                        btnDoubleGems.SetActive(true);

                        // The button is shown either way but is clickable only when a rewarded
                        // video is available at that moment.
                        if (IronSource.Agent.isRewardedVideoAvailable())
                        {
                            btnDoubleGems.GetComponent<Button>().interactable = true;
                        }
                        else
                        {
                            btnDoubleGems.GetComponent<Button>().interactable = false;
                        }

                        btnHome.SetActive(true);
                        btnContinue.SetActive(true);
                        btnUpgradeSys.SetActive(true);

                        // When this preference is 1, doubling is applied at once without an ad.
                        if (PlayerPrefs.GetInt("ControlDoubleGem") == 1)
                        {
                            RewardAdsDoubleComplete();
                        }
                        
                        
                        // Counts wins across sessions. The rating panel is created only on the win
                        // that brings the count to exactly 3.
                        int countVictory = PlayerPrefs.GetInt("CountVictory");
                        countVictory++;
                        PlayerPrefs.SetInt("CountVictory", countVictory);
                        if (countVictory.Equals(3))
                        {
                            Instantiate(panelRating, Singleton<TTUIRoot>.Instance.root.transform);
                        }
                        else
                        {
                            UIResultLevel.setBoolBack = true;
                        }
                    });
                });
            }
        );
    }
    /// <summary>
    /// Always reads entry 0 of the level table. It picks the normal, hard or insane mode reward by
    /// the control mode and returns 0 for any other mode.
    /// </summary>
    private int GetGemBonusMission()
    {
        if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(0))
        {
            return DataEntitySys.Instance.datamodelevel.level[0].normalMode.rewardGemsStar;
        }
        if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            return DataEntitySys.Instance.datamodelevel.level[0].hardMode.rewardGemsStar;
        }
        if (DataEntitySys.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            return DataEntitySys.Instance.datamodelevel.level[0].insanceMode.rewardGemsStar;
        }
        return 0;
    }
    

    /// <summary>
    /// Standard defeat presentation. It has no star rating and no bonus, credits the raw collected
    /// gems straight away, and runs its three count-ups at the same time.
    /// </summary>
    IEnumerator<float> _ScoreForDefeat()
    {
        int killed = 0;
        foreach (KeyValuePair<string, int> item in LevelManager.enemyKilled)
        {
            if (!item.Key.Equals("NOT_SCORE"))
            {
                killed += item.Value;
            }

            yield return Timing.WaitForOneFrame;
        }


        if (killed < 0)
        {
            killed = 0;
        }

        // The panel is shown only after the kill loop, which takes one frame per entry.
        defeatD.panelDefeat.SetActive(true);

        defeatD.labelDefeat.SetActive(true);
        var sg = defeatD.labelDefeat.GetComponent<SkeletonGraphic>();
        sg.AnimationState.SetAnimation(0, "start", false);
        sg.AnimationState.AddAnimation(0, "idle", true, 0);

        var totalGem = HudManager.GemsReceived;

        int totalEnemy = 0;
        foreach (var e in LevelManager.enemySpawned)
        {
            if (e.Key.Equals("NOT_SCORE"))
            {
                continue;
            }
            totalEnemy += e.Value;
        }

        defeatD.txtRsKill.DOTextInt(0, killed, .5f, x => $"{x} / {totalEnemy}");
        defeatD.txtRsGem.DOTextInt(0, totalGem, .5f);
        defeatD.txtRsScore.DOTextInt(0, ZenveZa.LevelManager.Score, .5f);
        // Credits the gems before the count-up tweens finish, so a doubling click during the
        // animation builds on this amount.
        AcceptResult(totalGem);

        btnDoubleGems.SetActive(true);

        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            btnDoubleGems.GetComponent<Button>().interactable = true;
        }
        else { 
            btnDoubleGems.GetComponent<Button>().interactable = false;
        }
        btnReplay.SetActive(true);
        btnHome.SetActive(true);
        btnUpgradeSys.SetActive(true);
        UIResultLevel.setBoolBack = true;
    }


    /// <summary>
    /// Credits gems to the player and records the amount as the doubling base. The two text fields
    /// show the figure without and with a "+" sign.
    /// </summary>
    public void AcceptResult(int gemReceived)
    {
        // Without an available video the gem texts switch to textColorDobuleGem. Nothing here
        // restores their earlier colour.
        if (IronSource.Agent.isRewardedVideoAvailable() == false)
        {
            txtGemAfterDouble.color = txtGemEarned.color = textColorDobuleGem;
        }

        txtGemEarned.text = gemReceived.ToString();
        txtGemAfterDouble.text = "+" + gemReceived;

        totalGemReceived = gemReceived;

        DataEntitySys.Instance.dataPlayer.currentGems += gemReceived;

        // Achievement key 0 counts gems on victories only. That includes the extra credited by
        // doubling after a win.
        if (resultGame == ResultGame.Victory)
        {   
            PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(0, gemReceived);
        }

        // Every call saves the player, so crediting and doubling each persist immediately.
        DataEntitySys.Instance.SaveEntityPlayer();
    }

    /// <summary>
    /// Only non-endless levels mark the daily mission complete, and only on success. A failed check
    /// leaves the stored status untouched.
    /// </summary>
    void ProcessDailyMission()
    {
        if (!Singleton<SetupDataLevel>.Instance.IsEndLess)
        {
            if (CheckMissionComplete())
            {
                PlayerPrefs.SetInt("KeyStatusMission", (int)MissionManager.StatusMission.CompleteMission);
            }
        }
    }

    /// <summary>
    /// The checks run in order and return on the first match. Because of that, achievement key 1
    /// for not being shot down is reached only when no earlier mission check has returned true.
    /// </summary>
    private bool CheckMissionComplete()
    {
        //do 3 cap
        if (keyMission == 0 && (star == 3))
        {
            return true;
        }

        //su dung khien
        if (keyMission == 1 && HudManager.NumberHasUseShields >= 2)
        {
            return true;

        }

        //su dung ky nang
        if (keyMission == 2 && HudManager.NumberHasUseSkills >= 2)
        {
            return true;
        }
        //khong bi trung tau
        if (!HudManager.HasShootDown)
        {
            // Fires for every unhit run that gets this far, whatever keyMission is.
            PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(1, 1);
            if (keyMission == 3)
            {
                return true;
            }
        }

        //phan dau tieu diet het quai
        if (keyMission == 4 && numberEnemyKilled >= totalEnemyWin)
        {
            // Compares this run's kills with the spawned total stored by _ScoreForVictory.
            return true;
        }

        //khong su dung ky nang
        if (keyMission == 5 && !HudManager.HasUseSkills)
        {
            return true;
        }

        //thu thap PowerUp
        if (keyMission == 6 && HudManager.NumberMaxPowerUpReceived >= 3)
        {
            return true;
        }
        
        // No branch matched, or keyMission is outside 0 to 6.
        return false;
    }
}
