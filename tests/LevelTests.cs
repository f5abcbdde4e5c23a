/*
 * Drives the game with GameRun scripts of clicks, taps, drags, keys and waits. Each test starts
 * from a seeded returning-player save and goes through level select, the pre-level shop, a fight
 * and the result page. It then checks scenes, shown texts, saved PlayerPrefs entities and
 * LevelManager counters. Home writes the save inside the GameRun.Start callback and runs the
 * test's own action after the defaults, while Select and Shop chain the menu clicks that lead into
 * a level. Where timing varies, tests call Engine.RunUntil with a condition and a time limit and
 * assert that the condition held in time.
 */
using System;
using System.Linq;
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;
using ZenveZa;
using Player = ZenveZa.QuickAccess.Player;

// Level select, a level played to victory, and the results.
public class LevelTests {
    // From the tap on the pre-level shop to the full result page of Level1, moving under the second wave.
    static readonly string[] Win = { "tap", "wait 5", "drag 0 0", "drag -2.5 0", "wait 2.5", "drag 2.5 0", "wait 3", "release", "wait 12" };

    // A returning player's save (2000 gems, plane 0 and level 1 open), then the home page.
    static void Home (Action save = null) {
        // Start runs this callback to write the save before the game comes up; Random.InitState(0)
        // fixes the seed, so each use of UnityEngine.Random draws the same sequence on every run.
        GameRun.Start (() => {
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
            PlayerPrefs.SetInt ("Update2.0.4.1", 1);
            UnityEngine.Random.InitState (0);
            // 2000 gems is the base the money checks count from: a shield bought for 500 leaves
            // the 1500 used in the victory test, and the shop test ends at 500.
            PlayerPrefsMapper.Save (new DataPlayer { currentGems = 2000, currentShield = 3, currentSkill = 3, ControlTypeTouch = 1 });
            PlayerPrefsMapper.Save (new DataReleasePlane { unlockPlane = true });
            PlayerPrefsMapper.Save (new DataLevel { unlock = true });
            // The test's own save runs last, after the defaults, so for example a DataLevel with
            // star ratings written here is the one that level select then reads.
            save?.Invoke ();
        });
    }

    static void Select () { GameRun.Do ("click UiHome/BoxButton/btnMission", "wait 2"); }
    /// <summary>
    /// Shop waits 6 s after the level click for the level scene and its pre-level shop to come up.
    /// </summary>
    static void Shop (string level = "Level1") { Select (); GameRun.Do ("click SelectLevel/" + level, "wait 6"); }
    static string Scene { get { return SceneManager.GetActiveScene ().name; } }
    /// <summary>
    /// Counts only objects active in the hierarchy, so inactive objects still in the scene are left
    /// out.
    /// </summary>
    static int Count (string tag) { return Engine.AllObjects.Count (o => o.activeInHierarchy && o.CompareTag (tag)); }

    [Fact]
    public void MissionButtonLoadsLevelSelectOverTheMenu () {
        Home ();
        Select ();
        Assert.Equal ("Menu", Scene);
        Assert.True (Shown ("SelectLevel"));
        Assert.Equal ("2,000", Text ("SelectLevel/txtCurrentGems"));
        Assert.False (MenuManager.Instance.panelLoading.activeSelf);
    }

    [Fact]
    public void LockedPlaneIsRefusedWithoutFreePlaysAndSpendsOneToStart () {
        // Plane 1 is current with no unlock and no free plays saved, so the mission button shows
        // the refusal notice instead of opening level select.
        Home (() => PlayerPrefs.SetInt ("DataPlayer_0_currentPlane", 1));
        Select ();
        Assert.Null (Engine.FindPath ("SelectLevel"));
        Assert.Equal ("YOUR PLANE NOT UNLOCK!", MenuManager.Instance.contentNotifyMenu.text);
        GameRun.Restart (() => PlayerPrefsMapper.Save (new DataReleasePlane { number = 1, numberRemains = 2 }));
        Shop ();
        // The two saved free plays minus the one spent on starting Level1 leave 1.
        Assert.Equal (("Level1", 1), (Scene, Plane (1).numberRemains));
    }

    [Fact]
    public void LevelSelectShowsLocksAndStarsRefusesHardModeAndEscapeGoesHome () {
        Home (() => PlayerPrefsMapper.Save (new DataLevel { unlock = true, ratingStar = 3, ratingStar2 = 2 }));
        Select ();
        // The one saved level contributes 3 + 2 stars from its first two ratings, giving 5.
        Assert.Equal ("5", Text ("SelectLevel/txtTotalStar"));
        Assert.Equal ("sprRatingThreeStarActive", GameRun.Find ("SelectLevel/Level1/rateStar").GetComponent<Image> ().sprite.name);
        Assert.True (Shown ("SelectLevel/Level1/unlock") && !Shown ("SelectLevel/Level2/lock") && Shown ("SelectLevel/Level3/lock"));
        GameRun.Do ("click SelectLevel/btnHard", "wait 1");
        Assert.Equal ("GET 20 STARS UNLOCK HARD MODE", Text ("SelectLevel/PanelNotify/txtContent"));
        Assert.Equal (0, GameRun.Player ().ControlModeCompain);
        // The first Escape closes the refusal notice; with the mission panel open, the second
        // Escape leaves it shown.
        GameRun.Do ("key Escape", "wait 1", "click SelectLevel/MissionManager", "wait 1", "key Escape", "wait 2");
        Assert.True (Shown ("SelectLevel/PanelMission"));
        GameRun.Do ("click PanelMission/btnClose", "wait 1", "key Escape", "wait 1");
        Assert.Null (Engine.FindPath ("SelectLevel"));
        Assert.True (Shown ("UIRoot/UiHome"));
    }

    [Fact]
    public void StarTotalsOpenHardAt20AndCrazyAt35AndTheModeRelocksLevels () {
        // Stars for each level's first, second and third rating: 8 + 6 + 3 + 3 = 20, which meets
        // the hard threshold and falls short of 35.
        int[][] stars = { new[] { 3, 3, 2 }, new[] { 3, 3, 0 }, new[] { 3, 0, 0 }, new[] { 3, 0, 0 } };
        Action save = () => { for (int i = 0; i < 4; i++) PlayerPrefsMapper.Save (new DataLevel { Number = i, unlock = true, ratingStar = stars[i][0], ratingStar2 = stars[i][1], ratingStar3 = stars[i][2] }); };
        Home (save);
        Select ();
        GameRun.Do ("click SelectLevel/btnCrazy", "wait 1");
        Assert.Equal ("GET 35 STARS UNLOCK CRAZY MODE", Text ("SelectLevel/PanelNotify/txtContent"));
        // With 20 stars btnHard switches the mode to 1, where Level2 opens, Level3 shows no lock
        // and Level4 stays locked.
        GameRun.Do ("click SelectLevel/btnHard");
        Assert.Equal (1, GameRun.Player ().ControlModeCompain);
        Assert.True (Shown ("SelectLevel/Level2/unlock") && !Shown ("SelectLevel/Level3/lock") && Shown ("SelectLevel/Level4/lock"));
        // Rows 1 to 3 now share one all-threes array, and save reads stars only when it runs, so
        // the restart writes 8 + 9 + 9 + 9 = 35 stars, enough for mode 2.
        stars[1] = stars[2] = stars[3] = new[] { 3, 3, 3 };
        GameRun.Restart (save);
        Select ();
        GameRun.Do ("click SelectLevel/btnCrazy");
        Assert.Equal (2, GameRun.Player ().ControlModeCompain);
    }

    [Fact]
    public void OnlyAnUnlockedMapStartsTheLevelItNames () {
        Home ();
        Select ();
        GameRun.Do ("click SelectLevel/Level2", "wait 2");
        Assert.Equal ("Menu", Scene);
        GameRun.Do ("click SelectLevel/Level1", "wait 2");
        // levelIDSave is zero-based here: Level1 is stored as 0.
        Assert.Equal (("Level1", 0), (Scene, MapLevel.levelIDSave));
    }

    [Fact]
    public void PlaneFliesInShopSellsShieldAndSkillAndTapStartsTheFight () {
        // With ControlOneMoreLives at 2, the fight starts with 3 lives.
        Home (() => PlayerPrefs.SetInt ("ControlOneMoreLives", 2));
        Shop ();
        Assert.Equal (-4.25f, Player.transform.position.y, 2);
        // Starting from 2000 gems, the shield press and two skill presses end at 500 gems, with
        // shield and skill each going from 3 to 4.
        GameRun.Do ("click PanelBuyItem/buyShield", "wait 0.3", "click PanelBuyItem/buySkill", "wait 0.3", "click PanelBuyItem/buySkill", "wait 0.3");
        var p = GameRun.Player ();
        Assert.Equal (new[] { 500, 4, 4 }, new[] { p.currentGems, p.currentShield, p.currentSkill });
        Assert.Equal ("500", Text ("PanelBuyItem/txtGemsShop"));
        Assert.True (Player.Move.LockMove);
        // drag 0 0 then drag 1 0 moves the finger one unit right, and the plane follows it to x =
        // 1.
        GameRun.Do ("tap", "wait 2", "drag 0 0", "drag 1 0", "wait 0.5");
        Assert.True (Shown ("UIRoot/UIInGame") && !Shown ("UIRoot/UIBuyItem"));
        Assert.Equal (3, SetupDataLevel.Instance.ph.Live);
        Assert.Equal (1f, Player.transform.position.x, 2);
        Assert.True (LevelManager.enemySpawned["Enemy1"] > 0);
    }

    [Fact]
    public void EnemiesComeOnTheirPathTakeTheGunsDamageDieForScoreAndDropGems () {
        Home ();
        Shop ();
        GameRun.Do ("tap");
        // RunUntil keeps the game running until the condition holds or 10 s pass, and it returns
        // whether the condition held.
        Assert.True (Engine.RunUntil (() => LevelManager.aliveEnemy.Any (e => e.currentHP < e.maxHP), 10));
        var enemy = LevelManager.aliveEnemy.First (e => e.currentHP < e.maxHP);
        var trigger = enemy.GetComponent<EnemyTrigger> ();
        Assert.Equal (0f, enemy.transform.position.x, 2);
        // The first damage taken must equal one normal bullet or one missile, as rated by that
        // enemy's own EnemyTrigger.
        Assert.Contains (enemy.maxHP - enemy.currentHP, new[] { trigger.damageBulletNormal[0], trigger.damageBulletMissile });
        // Each Enemy1 kill adds 100 to the score, so 300 means three kills.
        Assert.True (Engine.RunUntil (() => LevelManager.Score == 300, 10));
        Assert.Equal (3, LevelManager.enemyKilled["Enemy1"]);
        Assert.True (PlayerAttribute.ValueEnemyProgressTimer >= 2);
        Assert.True (Engine.AllObjects.Any (o => o.activeInHierarchy && o.name.StartsWith ("ItemGems2")));
    }

    [Fact]
    public void AnEnemyFiresAndOneLeavingByTheDeadZoneDoesNotScore () {
        Home (() => PlayerPrefsMapper.Save (new DataLevel { unlock = true, ratingStar = 3 }));
        Shop ("Level2");
        GameRun.Do ("tap");
        Assert.True (Engine.RunUntil (() => LevelManager.enemySpawned.ContainsKey ("Enemy2"), 10));
        var flyer = LevelManager.aliveEnemy.First (e => e.ID == "Enemy2");
        // An active EnemyBullet within 0.1 of x = -4 shows that an enemy has fired.
        Assert.True (Engine.RunUntil (() => Engine.AllObjects.Any (o => o.activeInHierarchy && o.CompareTag ("EnemyBullet") && Mathf.Abs (o.transform.position.x + 4) < .1f), 5));
        Assert.True (Engine.RunUntil (() => !flyer.gameObject.activeInHierarchy, 10));
        // The flyer turned inactive with HP left, so it went out without dying, and no Enemy2 kill
        // is recorded.
        Assert.True (flyer.currentHP > 0);
        Assert.False (LevelManager.enemyKilled.ContainsKey ("Enemy2"));
    }

    [Fact]
    public void ClearingTheLastWaveWinsSavesStarsAndGemsRatesOnTheThirdWinDoublesByVideoAndNextLoadsLevel2 () {
        // CountVictory 2 makes this win the third, which is when the rating panel is expected.
        Home (() => PlayerPrefs.SetInt ("CountVictory", 2));
        Shop ();
        GameRun.Do ("click PanelBuyItem/buyShield", "wait 0.3");
        // The first six steps of Win leave the finger held down through the last wave.
        GameRun.Do (Win.Take (6).ToArray ());
        Assert.True (Engine.RunUntil (() => LevelManager.enemySpawned.Values.Sum () == 5 && LevelManager.aliveEnemy.Count == 0, 5));
        int bullets = Count ("EnemyBullet");
        Assert.True (bullets > 0);
        // 0.1 s after the last kill, the state is WinGame, all enemy bullets are gone, and there
        // are at least as many active ItemGems2 objects as there were bullets.
        GameRun.Do ("wait 0.1");
        Assert.Equal (SetupDataLevel.StateGame.WinGame, SetupDataLevel.Instance.stateGame);
        Assert.Equal (0, Count ("EnemyBullet"));
        Assert.True (Engine.AllObjects.Count (o => o.activeInHierarchy && o.name.StartsWith ("ItemGems2")) >= bullets);
        GameRun.Do ("release", "wait 12");
        Assert.Contains ("EndGameVicDefeat", GameRun.Output);
        Assert.False (Player.gameObject.activeInHierarchy);
        var l = new DataLevel ();
        PlayerPrefsMapper.Load (l);
        Assert.True (l.ratingStar == 3 && l.missionOnePass && l.missionTwoPass && l.missionThreePass);
        // Achievements: three stars gathered, and the level's first three-star win.
        Assert.Equal (new[] { 3, 1 }, new[] { 3, 2 }.Select (n => Load (new ProgressTargetAchievement { number = n }).valueProgressA));
        Assert.Equal (("5 / 5", "300"), (Text ("PanelVictory/txtRsKill"), Text ("PanelVictory/txtRsBonusGem")));
        int total = int.Parse (Text ("PanelVictory/txtRsTotalGem"));
        // The total is the gems collected in the level plus the 300 bonus.
        Assert.Equal (int.Parse (Text ("PanelVictory/txtRsGems")) + 300, total);
        // 2000 gems minus the 500 shield leaves 1500, and the total is added to that.
        Assert.Equal (1500 + total, GameRun.Player ().currentGems);
        Assert.NotNull (Engine.FindPath ("UIRoot/PanelRating(Clone)"));
        GameRun.Do ("click UIResult/btnDoubleGemAds", "wait 1");
        // The video pays the total once more, and the label then shows twice the total.
        Assert.Equal ((1500 + 2 * total, (2 * total).ToString ()), (GameRun.Player ().currentGems, Text ("PanelVictory/txtRsTotalGem")));
        GameRun.Do ("click UIResult/btnNext", "wait 3");
        Assert.Equal ("Level2", Scene);
        Assert.DoesNotContain ("Error:", GameRun.Output);
    }

    [Fact]
    public void VictoryHidesReplayAndHomeReopensLevelSelectWithLevel2 () {
        Home ();
        Shop ();
        GameRun.Do (Win);
        Assert.False (Shown ("UIRoot/UIResult/btnReplay"));
        GameRun.Do ("click UIResult/btnHome", "wait 6");
        Assert.Equal ("Menu", Scene);
        // Home from the result page reopens level select with Level2 open.
        Assert.True (Shown ("SelectLevel/Level1/unlock") && !Shown ("SelectLevel/Level2/lock"));
    }

    // Gun level 3 from the buff won in the menu (still running), 4 from the max-power offer that
    // goes before it: each fires its own bullets for its own damage.
    [Theory]
    [InlineData (3, 11)]
    [InlineData (4, 13)]
    public void TheGunLevelAtTheStartFiresItsOwnBulletsForItsOwnDamage (int level, int damage) {
        // Buff status 2 with an hour left and KeyBuff 1 start the gun at level 3;
        // ControlMaxPowerUp is 0 for level 3 and 1 for level 4.
        Home (() => {
            PlayerPrefs.SetInt ("KeyStatusBuff", 2);
            PlayerPrefs.SetInt ("KeyBuff", 1);
            PlayerPrefs.SetString ("timerBuff", DateTime.Now.AddHours (1).ToBinary ().ToString ());
            PlayerPrefs.SetInt ("ControlMaxPowerUp", level - 3);
        });
        Shop ();
        GameRun.Do ("tap", "wait 2");
        Assert.Equal (level, SetupDataLevel.Instance.ps.GetComponent<PlayerState> ().LevelGunNumber);
        // Each active player bullet must belong to the starting level's set, for example
        // PlayerBullet4 at level 4.
        Assert.All (Engine.AllObjects.Where (o => o.activeInHierarchy && o.name.StartsWith ("PlayerBullet")), b => Assert.StartsWith ("PlayerBullet" + level, b.name));
        // An enemy missing exactly 11 or 13 HP shows one hit at that gun's damage.
        Assert.True (Engine.RunUntil (() => LevelManager.aliveEnemy.Any (e => e.maxHP - e.currentHP == damage), 10));
    }

    // No shipped level has ten enemies at once, so the streak is brought to 9 after the first kill.
    [Fact]
    public void TheTenthKillInAStreakShowsThePraise () {
        Home ();
        Shop ();
        GameRun.Do ("tap");
        Assert.True (Engine.RunUntil (() => LevelManager.Score == 100, 10));
        // The first kill gives a score of 100; setting the streak to 9 makes the next kill the
        // tenth, which brings the score to 200.
        PlayerAttribute.ValueEnemyProgressTimer = 9;
        Assert.True (Engine.RunUntil (() => LevelManager.Score == 200, 5));
        Assert.Contains (Engine.AllObjects, o => o.activeInHierarchy && o.name.StartsWith ("Praise10"));
        Assert.DoesNotContain ("Error:", GameRun.Output);
    }
}
