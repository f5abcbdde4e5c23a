/*
 * Checks the menu's reward and settings flows by seeding PlayerPrefs before a GameRun start or
 * restart, then scripting clicks, keys and waits. Results are read back from saved entities,
 * PlayerPrefs keys, shown texts and component state. Row and Done read an achievement row or a
 * daily mission by number through Load. Buff writes a buff status with an end time the given
 * number of seconds from now. Most tests call Home once and then Restart with their own seeding,
 * so the fresh start reads those values.
 */
using Assets.Plugins.EntityToPlayerPrefs;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// Menu jobs: video rewards, buff, achievements, daily missions, settings, quit.
public class RewardTests {

    /// <summary>
    /// Both read the saved entity for the given number through Load; Row returns the whole
    /// achievement row and Done returns only the mission's complete flag.
    /// </summary>
    static ProgressTargetAchievement Row (int n) { return Load (new ProgressTargetAchievement { number = n }); }
    static bool Done (int n) { return Load (new MissionDataEntity { number = n }).complete; }

    /// <summary>
    /// Only the FirstPlayGame flag is set, so the gem balance starts at 0, as the 500 after one
    /// video shows.
    /// </summary>
    static void Home () { GameRun.Start (() => PlayerPrefs.SetInt ("FirstPlayGame", 1)); }

    [Fact]
    public void VideoGivesFreeGemsFromHomeAndPlanePopup () {
        Home ();
        GameRun.Do ("click BoxButton/btnGetFreeGem", "wait 1");
        Assert.Equal (500, Player ().currentGems);
        Assert.Equal ("RECEIVED FREE 500 GEMS", Text ("contentNotifyMenu"));
        GameRun.Do ("click Notice/btnClosed", "wait 1", "click UiHome/btnDetailPlant", "wait 1", "click UiShopBuyPlane/btnGetFreeGem", "wait 1");
        // The popup's video adds another 500, and its label shows 1,000.
        Assert.Equal (1000, Player ().currentGems);
        Assert.Equal ("1,000", Text ("UiShopBuyPlane/txtGem"));
    }

    [Fact]
    public void BuffForVideoIsPickedSavedAndShown () {
        Home ();
        GameRun.Do ("click BoxButton/btnBuff", "wait 1");
        // KeyBuff picks which of the four notice texts is expected.
        int buff = PlayerPrefs.GetInt ("KeyBuff");
        Assert.Equal (2, PlayerPrefs.GetInt ("KeyStatusBuff"));
        Assert.Equal (new[] { "BUFF MAGNETIC", "BUFF MAX POWER DAMAGE", "UP DURATION SHIELD", "BUFF DOUBLE GEMS" }[buff], Text ("contentNotifyMenu"));
        // The buff lasts ten minutes, so one second after the click the timer reads 09:5x.
        Assert.Matches ("^09:5\\d$", Text ("timer"));
        Assert.Equal (buff, AchievementBuffRewarder.Instance.GetBuffEffect ());
        GameRun.Restart ();
        // After a restart the remaining time comes back from the save and still begins with 09.
        Assert.Matches ("^09:\\d\\d$", Text ("timer"));
    }

    static void Buff (int status, float seconds) {
        PlayerPrefs.SetInt ("KeyStatusBuff", status);
        // The end time is saved as DateTime.ToBinary text, the same form the level theory writes.
        PlayerPrefs.SetString ("timerBuff", System.DateTime.Now.AddSeconds (seconds).ToBinary ().ToString ());
    }

    [Fact]
    public void BuffTimerGoesFromActiveToWaitToReadyAndOnlyReadyShowsAVideo () {
        Home ();
        // Status 2 with 10 s left is an active buff; 6 s later it has become status 3, with no
        // buff effect (-1) and a wait timer near five minutes.
        GameRun.Restart (() => Buff (2, 10));
        Assert.Matches ("^00:0\\d$", Text ("timer"));
        GameRun.Do ("wait 6");
        Assert.Equal (3, PlayerPrefs.GetInt ("KeyStatusBuff"));
        Assert.Equal (-1, AchievementBuffRewarder.Instance.GetBuffEffect ());
        Assert.Matches ("^0:04:5\\d$", Text ("timer"));
        GameRun.Restart (() => Buff (3, 10));
        // Status 3 is still waiting, so the press shows no video; once the 10 s run out, the
        // status is 0, BuffS is shown and the timer is empty.
        GameRun.Do ("click BoxButton/btnBuff", "wait 6");
        Assert.DoesNotContain ("rewarded video shown", GameRun.Output);
        Assert.Equal (0, PlayerPrefs.GetInt ("KeyStatusBuff"));
        Assert.Equal ("BuffS", Text ("txtBuffReady"));
        Assert.Equal ("", Text ("timer"));
        // Only from status 0 does a press make the buff active again.
        GameRun.Do ("click BoxButton/btnBuff");
        Assert.Equal (2, PlayerPrefs.GetInt ("KeyStatusBuff"));
    }

    [Fact]
    public void ActiveBuffActsInTheLevel () {
        Home ();
        for (int k = 0; k < 4; k++) {
            // Each pass restarts with buff k active for 600 s and plays Level1 to check that buff
            // alone.
            GameRun.Restart (() => { Buff (2, 600); PlayerPrefs.SetInt ("KeyBuff", k); });
            GameRun.Do ("click BoxButton/btnMission", "wait 2", "click SelectLevel/Level1", "wait 6");
            var l = SetupDataLevel.Instance;
            Assert.Equal (k, l.keyA);
            // Buff 0 widens the magnetic box to 8, buff 1 starts the gun at 3, buff 2 raises
            // shield time from 5 to 10, and buff 3 raises a gem's value from 5 to 10.
            Assert.Equal (k == 0, l.ps.boxMagnetic.size.x == 8);
            GameRun.Do ("tap", "wait 2");
            Assert.Equal (k == 1 ? 3 : 0, l.ps.LevelGunNumber);
            Assert.Equal (k == 2 ? 10 : 5, l.ph.DurationShield);
            // The gem is spawned straight from the item pool and given 0.1 s before its value is
            // read.
            var gem = PathologicalGames.PoolManager.Pools["ItemPool"].Spawn ("Item_Gems1", new Vector3 (0, 3, 0), Quaternion.identity);
            GameRun.Do ("wait 0.1");
            Assert.Equal (k == 3 ? 10 : 5, gem.GetComponent<Item> ().valueItem);
        }
    }

    [Fact]
    public void AchievementRowAtTargetIsClaimedAndRaisedOthersWait () {
        Home ();
        // Row 3 is past its target at 45 of 30, so it shows a full bar and can be pressed.
        GameRun.Restart (() => PlayerPrefsMapper.Save (new ProgressTargetAchievement { number = 3, valueProgressA = 45, targetAchievement = 30, rewardTargetAchievement = 50 }));
        GameRun.Do ("click BoxButton/btnAchievement", "wait 1");
        Assert.Equal ("45/30", Text ("UiAchievement/A3/Progress"));
        Assert.Equal ("+50", Text ("UiAchievement/A3/Reward"));
        Assert.Equal (1f, GameRun.Find ("UiAchievement/A3").GetComponent<ProgressBarPro> ().Value);
        Assert.True (GameRun.Find ("UiAchievement/A3").GetComponent<Button> ().interactable);
        // Row 0, with no save, reads 0/1000 and cannot be pressed.
        Assert.Equal ("0/1000", Text ("UiAchievement/A0/Progress"));
        Assert.False (GameRun.Find ("UiAchievement/A0").GetComponent<Button> ().interactable);
        Assert.Equal ("Reach 5000 points Endless", Text ("UiAchievement/A7/Name"));
        GameRun.Do ("click UiAchievement/A3", "wait 1");
        var a = Row (3);
        // The claim pays 50 gems, raises the level to 1, moves the target from 30 to 60 and the
        // reward from 50 to 70; at 45/60 the row locks again.
        Assert.Equal (new[] { 50, 1, 60, 70 }, new[] { Player ().currentGems, a.levelAchievement, a.targetAchievement, a.rewardTargetAchievement });
        Assert.Equal ("45/60", Text ("UiAchievement/A3/Progress"));
        Assert.Equal ("50", Text ("UiAchievement/txtGem"));
        Assert.False (GameRun.Find ("UiAchievement/A3").GetComponent<Button> ().interactable);
    }

    [Fact]
    public void AchievementRewardAboveThreeHundredBecomesThreeHundredFifty () {
        Home ();
        GameRun.Restart (() => PlayerPrefsMapper.Save (new ProgressTargetAchievement { number = 4, valueProgressA = 99, targetAchievement = 65, rewardTargetAchievement = 290, levelAchievement = 12 }));
        GameRun.Do ("click BoxButton/btnAchievement", "wait 1", "click UiAchievement/A4", "wait 1");
        var a = Row (4);
        // From level 12, the claim pays 290 and sets the target to 70 and the reward to 350.
        Assert.Equal (new[] { 290, 13, 70, 350 }, new[] { Player ().currentGems, a.levelAchievement, a.targetAchievement, a.rewardTargetAchievement });
    }

    [Fact]
    public void CompletedDailyMissionPaysItsGemsAndPicksTheNext () {
        Home ();
        // Mission 3 in status 2 is ready to claim, and its text comes up on level select.
        GameRun.Restart (() => { PlayerPrefs.SetInt ("KeyMission", 3); PlayerPrefs.SetInt ("KeyStatusMission", 2); });
        GameRun.Do ("click BoxButton/btnMission", "wait 3");
        Assert.Equal ("Finish without being shot down", Text ("SelectLevel/PanelMission/txtContentMission"));
        GameRun.Do ("click PanelMission/btnGetReward", "wait 1");
        Assert.Equal (800, Player ().currentGems);
        Assert.Equal ("800", Text ("SelectLevel/txtCurrentGems"));
        Assert.False (GameRun.Find ("SelectLevel/PanelMission").activeSelf);
        Assert.True (Done (3));
        int next = PlayerPrefs.GetInt ("KeyMission");
        Assert.NotEqual (3, next);
        // A different mission is picked in status 1, and its panel shows no reward button.
        Assert.Equal (1, PlayerPrefs.GetInt ("KeyStatusMission"));
        GameRun.Do ("click SelectLevel/MissionManager", "wait 1");
        Assert.Equal (MissionManager.Instance.dataMission.missionDailys[next].contentMission, Text ("PanelMission/txtContentMission"));
        Assert.False (GameRun.Find ("SelectLevel/PanelMission/btnGetReward").activeSelf);
        GameRun.Do ("click PanelMission/btnClose", "wait 1");
        Assert.False (GameRun.Find ("SelectLevel/PanelMission").activeSelf);
        // Closing the panel pays nothing more.
        Assert.Equal (800, Player ().currentGems);
    }

    [Fact]
    public void NoMissionLeftSaysCompleteUntilANewDaySeedsSevenAgain () {
        Home ();
        GameRun.Restart (() => {
            // With all seven missions complete, status 0 and SetUpMissionDaily 1, none is left to
            // pick: COMPLETE is shown and KeyMission is -1.
            for (int i = 0; i < 7; i++) PlayerPrefsMapper.Save (new MissionDataEntity { number = i, complete = true });
            PlayerPrefs.SetInt ("KeyStatusMission", 0);
            PlayerPrefs.SetInt ("SetUpMissionDaily", 1);
        });
        GameRun.Do ("click BoxButton/btnMission", "wait 3");
        Assert.Equal ("COMPLETE", MissionManager.descriptionMission);
        Assert.Equal (-1, PlayerPrefs.GetInt ("KeyMission"));
        // LastGiftDateTime saved as yesterday's long date counts as a new day, so all seven
        // missions reset and one of 0 to 6 is picked.
        GameRun.Restart (() => PlayerPrefs.SetString ("LastGiftDateTime", System.DateTime.Now.AddDays (-1).ToLongDateString ()));
        GameRun.Do ("click BoxButton/btnMission", "wait 3");
        Assert.InRange (PlayerPrefs.GetInt ("KeyMission"), 0, 6);
        Assert.Equal (1, PlayerPrefs.GetInt ("KeyStatusMission"));
        for (int i = 0; i < 7; i++) Assert.False (Done (i));
    }

    [Fact]
    public void SettingsToggleSavedValuesIconsAndMuteAndShowNotices () {
        Home ();
        GameRun.Do ("click BoxButton/ButtonSettings", "wait 1");
        var s = SettingsManager.Instance;
        Assert.Equal ("sprSoundOn", s.imgSound.sprite.name);
        // Sound and music off store 1, touch control off stores 0, and each icon swaps; these
        // presses mute both the mixer and the music.
        GameRun.Do ("click Panel/btnSound", "click Panel/btnMusic", "click Panel/btnControlTouch");
        var p = Player ();
        Assert.Equal (new[] { 1, 1, 0 }, new[] { p.ControlSound, p.ControlMusic, p.ControlTypeTouch });
        Assert.Equal (new[] { "sprSoundOff", "sprMusicOff", "sprControlTouch" }, new[] { s.imgSound.sprite.name, s.imgMusic.sprite.name, s.imgControlTouch.sprite.name });
        Assert.True (PersistentAudioSettings.MixerMuted && PersistentAudioSettings.MusicMuted);
        GameRun.Do ("click Panel/btnSound");
        Assert.False (PersistentAudioSettings.MixerMuted);
        // These buttons only show a notice that names the feature, with Login shown as Sign In.
        foreach (var b in new[] { "Achievement", "Leaderboard", "Login" }) {
            GameRun.Do ("click Panel/btn" + b, "wait 1");
            Assert.EndsWith ("updating ...", Text ("contentNotifyMenu"));
            Assert.StartsWith (b == "Login" ? "Sign In" : b, Text ("contentNotifyMenu"));
        }
        GameRun.Do ("click Notice/btnClosed", "wait 1");
        Assert.False (GameRun.Find ("MenuManager/Notice").activeSelf);
        GameRun.Do ("click Panel/btnCreate", "wait 1");
        Assert.True (s.panelShowCredit.activeInHierarchy);
        GameRun.Do ("click PanelCredit/btnClose", "wait 1");
        // Closing the credits also hides ske.
        Assert.False (s.panelShowCredit.activeInHierarchy || s.ske.gameObject.activeSelf);
        GameRun.Do ("click UiSettings/BACK", "wait 1");
        Assert.True (GameRun.Find ("UIRoot/UiHome").activeSelf);
        Assert.False (GameRun.Find ("UIRoot/UiSettings").activeSelf);
    }

    [Fact]
    public void QuitAsksAndNoOrEscapeGoBackYesEnds () {
        Home ();
        GameRun.Do ("click QuitGameButton", "wait 1");
        Assert.True (GameRun.Find ("UIRoot/UiQuitGame").activeSelf);
        // Escape on the quit prompt returns home, and Escape on home opens the prompt again.
        GameRun.Do ("key Escape", "wait 2");
        Assert.True (GameRun.Find ("UIRoot/UiHome").activeSelf);
        GameRun.Do ("key Escape", "wait 1");
        Assert.True (GameRun.Find ("UIRoot/UiQuitGame").activeSelf);
        GameRun.Do ("click NO", "wait 1");
        Assert.True (GameRun.Find ("UIRoot/UiHome").activeSelf);
        // NO returns home without a quit request; YES makes one.
        Assert.False (Engine.QuitRequested);
        GameRun.Do ("key Escape", "wait 1", "click YES", "wait 0.5");
        Assert.True (Engine.QuitRequested);
    }
}
