/*
 * Checks what startup does to the save for a fresh install, a returning player and an old save,
 * and checks the daily gift on a new day. Each test seeds PlayerPrefs in the action passed to
 * GameRun.Start, which runs before the scenes load. It then reads the player record, planes and
 * keys that startup has rewritten.
 */
using System;
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

// The start: Preload -> LoadingScene -> Menu, the first-run save migration and the daily gift.
public class StartTests {

    /// <summary>
    /// The long date has no time part, so it compares equal for any moment of the same day.
    /// </summary>
    static string Today { get { return DateTime.Now.ToLongDateString (); } }

    [Fact]
    public void FreshInstallMigratesSavePassesGiftAndStartsTutorial () {
        // With no prefs, startup unlocks plane 0 and grants the starting items. It counts the
        // first gift day and sends the player to the LevelDemo scene.
        GameRun.Start ();
        var p = Player ();
        Assert.True (Plane (0).unlockPlane);
        Assert.Equal (new[] { 3, 3, 200, 1 }, new[] { p.currentShield, p.currentSkill, p.currentGemSpecial, p.currentPlane });
        Assert.Equal (1, PlayerPrefs.GetInt ("DaysCount"));
        Assert.Equal (Today, PlayerPrefs.GetString ("LastGiftDateTime"));
        Assert.Equal ("LevelDemo", SceneManager.GetActiveScene ().name);
    }

    [Fact]
    public void SecondStartKeepsSaveSkipsGiftAndShowsHomeWithGems () {
        GameRun.Start (() => PlayerPrefs.SetInt ("FirstPlayGame", 1));
        // Gems are written into the save before the restart, so the plane page must read them
        // back: 1500 shows as 1,500.
        GameRun.Restart (() => {
            var p = Player ();
            p.currentGems = 1500;
            PlayerPrefsMapper.Save (p);
        });
        GameRun.Do ("click UiHome/btnDetailPlant", "wait 1", "show");
        Assert.Contains ("UIRoot/UiShopBuyPlane/txtGem: 1,500", GameRun.Output);
        Assert.Equal (3, Player ().currentShield);
        Assert.Equal (1, PlayerPrefs.GetInt ("DaysCount"));
        Assert.Equal (1, PlayerPrefs.GetInt ("SpecialOfferSaleOff"));
        Assert.DoesNotContain ("Error", GameRun.Output);
    }

    [Fact]
    public void OldSaveGainsThreeShieldsAndSkillsAndKeepsBoughtPlanes () {
        GameRun.Start (() => {
            PlayerPrefsMapper.Save (new DataPlayer { currentGems = 500, currentShield = 2 });
            PlayerPrefsMapper.Save (new DataReleasePlane { number = 2, unlockPlane = true, numberRemains = 4 });
            PlayerPrefsMapper.Save (new DataReleasePlane { number = 3, numberRemains = 4 });
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
        });
        var p = Player ();
        Assert.Equal (new[] { 500, 5, 3 }, new[] { p.currentGems, p.currentShield, p.currentSkill });
        Assert.True (Plane (2).unlockPlane);
        Assert.Equal (0, Plane (2).numberRemains);
        Assert.Equal (4, Plane (3).numberRemains);
    }

    [Fact]
    public void GiftOfANewDayCountsTheDayWrapsAtTwentyAndCyclesTheOffer () {
        GameRun.Start (() => {
            PlayerPrefs.SetInt ("Update2.0.4.1", 1);
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
            PlayerPrefs.SetString ("LastGiftDateTime", DateTime.Now.AddDays (-3).ToLongDateString ());
            // Three days after the last gift, day 19 wraps DaysCount to 0. SpecialOfferSaleOff
            // cycles from 3 back to 1, tickets refill to 3 and the gift date becomes today.
            PlayerPrefs.SetInt ("DaysCount", 19);
            PlayerPrefs.SetInt ("SpecialOfferSaleOff", 3);
        });
        Assert.Equal (0, PlayerPrefs.GetInt ("DaysCount"));
        Assert.Equal (1, PlayerPrefs.GetInt ("SpecialOfferSaleOff"));
        Assert.Equal (3, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
        Assert.Equal (Today, PlayerPrefs.GetString ("LastGiftDateTime"));
    }
}
