/*
 * Drives the event mode and the Level2 boss through GameRun, which starts the game on a fresh save
 * and fails a step when the host rejects a command. Each test writes PlayerPrefs and statics in
 * the prepare callback, before the first scene loads, then clicks through the menus and polls game
 * state with Until. The checks read statics such as WaveDesign.nameWave and
 * LevelManager.aliveEnemy, scene objects found by path, the logged Output and the saved
 * PlayerPrefs.
 */
using System;
using System.Linq;
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;
using ZenveZa;

public class BossEventTests {

    /// <summary>
    /// RunUntil reports whether the condition became true within the given seconds (30 by default),
    /// so asserting on it makes a timeout fail the test rather than let it pass.
    /// </summary>
    static void Until (Func<bool> done, float seconds = 30) { Assert.True (Engine.RunUntil (done, seconds)); }


    // Event mode from the home page, today's gift taken, no ticket due.
    static void StartEvent (int tickets = 3) {
        GameRun.Start (() => {
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
            // tickets is the count the summary shows over 3: the default 3 gives "2/3" after one
            // entry, and 1 gives "0/3".
            PlayerPrefs.SetInt ("NumberLeftSelectNewMode", tickets);
            PlayerPrefs.SetString ("LastGiftDateTime", DateTime.Now.ToLongDateString ());
            // A time one hour ahead, stored as DateTime.ToBinary's number written as a string.
            PlayerPrefs.SetString ("unbisedTimeLeftNumber", DateTime.Now.AddHours (1).ToBinary ().ToString ());
            // nameWave is static and outlives a run in this one-world process; clearing it keeps a
            // wave name from an earlier test out of EndlessPartsInShuffledOrder, which records
            // every non-null value it sees.
            WaveDesign.nameWave = null;
        });
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1", "click Buttons/btnFighter", "wait 3");
    }

    [Fact]
    public void BossWaveInLevel2 () {
        GameRun.Start (() => {
            foreach (var k in new[] { "FirstPlayGame", "Update2.0.4.1", "DataReleasePlane_0_unlockPlane", "DataLevel_0_unlock", "DataLevel_0_ratingStar" })
                PlayerPrefs.SetInt (k, 1);
        });
        GameRun.Do ("click UiHome/BoxButton/btnMission", "wait 2", "click SelectLevel/Level2", "wait 6", "tap");
        Until (() => WaveDesign.nameWave == "WaveBoss");
        Assert.Contains ("[Audio] music BossMusic", GameRun.Output);
        Assert.Contains (Engine.AllObjects, o => o.activeInHierarchy && o.name.StartsWith ("WarningBossSpine"));
        // Waits for both EnemyChild objects to be alive, so that Single below finds the one
        // EnemyMulti.
        Until (() => LevelManager.aliveEnemy.OfType<EnemyChild> ().Count () == 2);
        var boss = LevelManager.aliveEnemy.OfType<EnemyMulti> ().Single ();
        var bar = boss.GetComponentInChildren<tk2dClippedSprite> ();
        var freeTurn = GameRun.Find ("FreeWave/Minions");
        bool minions = false, hit = false;
        // Polled until the boss leaves aliveEnemy. minions uses |=, so the ±4 offset only has to
        // be seen at one poll. While any EnemyChild lives, the boss must stay at 40 HP; after
        // that, every partial HP must match the bar. For example, HP 30 gives a clip width of
        // 30/40 = 0.75, checked to 3 decimals.
        Until (() => {
            minions |= freeTurn.GetComponentsInChildren<EnemyStandard> ()
                .Select (e => e.transform.position.x - boss.transform.position.x).OrderBy (x => x).SequenceEqual (new[] { -4f, 4f });
            if (LevelManager.aliveEnemy.OfType<EnemyChild> ().Any ()) Assert.Equal (40, boss.currentHP);
            else if (boss.currentHP > 0 && boss.currentHP < 40) {
                hit = true;
                Assert.Equal (boss.currentHP / 40f, bar.ClipRect.width, 3);
            }
            return !LevelManager.aliveEnemy.Contains (boss);
        });
        // Each flag must have been set at some poll: the minions appeared, and the boss took
        // damage after its children were gone.
        Assert.True (minions && hit);
        Assert.Contains ("Camera shake: ShakeBossDie", GameRun.Output);
        Until (() => GameRun.Output.Contains ("level_complete_event level=level_0001"));
    }

    [Fact]
    public void FreeTurnFromNoel () {
        StartEvent ();
        // The turn is taken before it spawns anything; Until then waits for its two EnemyStandard
        // children.
        var turn = GameRun.Find ("FreeWave/Candy").GetComponent<FreeTurnDesign> ();
        Until (() => turn.GetComponentsInChildren<EnemyStandard> ().Length == 2);
        Assert.Equal (GameRun.Find ("Santa").transform.position, turn.transform.position);
        // The world x of both enemies is sorted, so the order they spawn in does not matter.
        Assert.Equal (new[] { -1.5f, 1.5f }, turn.GetComponentsInChildren<EnemyStandard> ().Select (e => e.transform.position.x).OrderBy (x => x));
        // Once the turn stops running, it must report no enemies left and hold no EnemyStandard
        // children.
        Until (() => !turn.IsRunning);
        Assert.Equal (0, turn.enemyRemain);
        Assert.Empty (turn.GetComponentsInChildren<EnemyStandard> ());
    }

    [Fact]
    public void EventLevelCandiesAndSummary () {
        StartEvent ();
        // Special gems before the level, compared with the saved total afterwards.
        int before = DataEntitySys.Instance.dataPlayer.currentGemSpecial;
        var ph = SetupDataLevel.Instance.ph;
        Until (() => ph.Live == 1);
        Assert.Same (ChangeIconItemGem.Instance.iconCandy, ChangeIconItemGem.Instance.GetComponent<Image> ().sprite);
        Until (() => GameRun.Find ("SumaryEvent/PanelEvent/btnReplay").activeSelf);
        int candy = ph.ValueCGemSpecial;
        // A fresh DataPlayer numbered 0 is filled from PlayerPrefs, so the check reads what was
        // saved rather than the live object.
        var saved = new DataPlayer { number = 0 };
        PlayerPrefsMapper.Load (saved);
        Assert.True (candy > 0);
        // The save must hold the earlier gems plus the candies collected plus 100: 50 before and
        // 20 collected gives 170.
        Assert.Equal (before + candy + 100, saved.currentGemSpecial);
        // Three tickets minus the one spent entering gives "2/3"; Replay spends another, leaving 1
        // below.
        Assert.Equal ("2/3", Text ("SumaryEvent/PanelEvent/txtLeft"));
        Assert.Equal (candy.ToString (), Text ("SumaryEvent/PanelEvent/txtCollect"));
        Assert.Equal (saved.currentGemSpecial.ToString (), Text ("SumaryEvent/PanelEvent/txtInStore"));
        GameRun.Do ("click PanelEvent/btnReplay", "wait 3");
        Assert.Equal (1, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
        Assert.Equal ("LevelEvent", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
    }

    [Fact]
    public void EventSummaryWithoutTicketsOffersTheAd () {
        // With one ticket, the entry leaves none, so the summary shows "0/3", hides Replay and
        // offers the free-to-play button.
        StartEvent (1);
        Until (() => GameRun.Find ("SumaryEvent/PanelEvent/btnFreeToPlay").activeSelf);
        Assert.Equal ("0/3", Text ("SumaryEvent/PanelEvent/txtLeft"));
        Assert.False (GameRun.Find ("SumaryEvent/PanelEvent/btnReplay").activeSelf);
        // After the click, the ticket count stays 0 and the button hides, then returns within
        // Until's 30 seconds.
        GameRun.Do ("click PanelEvent/btnFreeToPlay", "wait 1");
        Assert.Equal (0, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
        Assert.False (GameRun.Find ("SumaryEvent/PanelEvent/btnFreeToPlay").activeInHierarchy);
        Until (() => GameRun.Find ("SumaryEvent/PanelEvent/btnFreeToPlay").activeInHierarchy);
        GameRun.Do ("click PanelEvent/btnHome", "wait 3");
        Assert.Equal ("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
    }

    [Fact]
    public void EndlessPartsInShuffledOrder () {
        StartEvent ();
        var seen = new System.Collections.Generic.List<string> ();
        // Collects each distinct wave name until the log shows the end of part x 2. Sorting lets
        // any order pass, but all three waves and no other name must appear.
        Until (() => {
            if (WaveDesign.nameWave != null && !seen.Contains (WaveDesign.nameWave)) seen.Add (WaveDesign.nameWave);
            return GameRun.Output.Contains ("EndLevel x: 2 y: 3");
        });
        Assert.Equal (new[] { "Wave1", "Wave2", "Wave3" }, seen.OrderBy (s => s));
        // The trailing newline makes each line match only as a whole, not as the start of a longer
        // line such as "x: 0 y: 30".
        Assert.Contains ("x: 0 y: 3\n", GameRun.Output);
        Assert.Contains ("x: 1 y: 3\n", GameRun.Output);
        // Achievement 7 is loaded from PlayerPrefs, and its saved progress must equal the final
        // score.
        var a = new ProgressTargetAchievement { number = 7 };
        PlayerPrefsMapper.Load (a);
        Assert.True (LevelManager.Score > 0);
        Assert.Equal (LevelManager.Score, a.valueProgressA);
    }
}
