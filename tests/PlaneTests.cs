/*
 * Exercises the home-page plane carousel, the plane detail popup and the upgrade page. Each test
 * scripts clicks and keys through GameRun, then reads back shown texts, live component state and
 * the saved DataPlayer and DataReleasePlane entities. Home seeds gems and candy before the start
 * and then runs the optional action. Next presses the next-plane arrow a given number of times,
 * and Popup opens the detail popup before pressing each named button in turn. LevelSelectTexts
 * searches only the output written after its own commands, so each call reads the page as its own
 * show printed it.
 */
using System;
using Assets.Plugins.EntityToPlayerPrefs;
using EasyMobile;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// Browsing and buying planes, free plays, upgrades, gem labels and the upgrade badge.
public class PlaneTests {

    // Home on a save with these gems and candy (the first start adds 200 candy); more saves what else the test needs.
    static void Home (int gems, int candy = 0, Action more = null) {
        // The save is written before the start, and more runs last, so its entries come after the
        // DataPlayer one.
        GameRun.Start (() => {
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
            PlayerPrefsMapper.Save (new DataPlayer { currentGems = gems, currentGemSpecial = candy });
            more?.Invoke ();
        });
    }

    static void Next (int times) {
        // Each press waits 0.2 s; the carousel wraps around planes 0 to 4, so two presses from
        // plane 3 reach plane 0.
        for (int i = 0; i < times; i++) GameRun.Do ("click btnNextPlane", "wait 0.2");
    }

    // Opens the plane detail popup and presses its buttons.
    static void Popup (params string[] buttons) {
        GameRun.Do ("click UiHome/btnDetailPlant", "wait 1");
        // With no buttons given it only opens the popup; each named button is pressed with a 0.5 s
        // wait.
        foreach (var b in buttons) GameRun.Do ("click UiShopBuyPlane/" + b, "wait 0.5");
    }

    [Fact]
    public void BrowsingWrapsShowsThePlaneItsLockFreePlaysAndPriceAndSavesIt () {
        // Plane 3 gets two free plays while it is still locked.
        Home (0, 0, () => PlayerPrefsMapper.Save (new DataReleasePlane { number = 3, numberRemains = 2 }));
        var home = HomeManager.Instance;
        // Previous from plane 0 wraps around to plane 4.
        GameRun.Do ("click btnPrevPlane", "wait 0.3");
        Assert.Equal ("FROZEN ACE", Text ("UiHome/namePlane"));
        Assert.Equal (4, Player ().currentPlane);
        Popup ();
        var buy = BuyPlaneManager.Instance;
        // The limited plane sells for candy only, the others for gems only.
        Assert.True (home.lockPlaneObject.activeSelf && Shown ("UIRoot/UiShopBuyPlane/btnBuy/btnCandy") && buy.buttonReleasePlane.activeSelf);
        Assert.False (Shown ("UIRoot/UiShopBuyPlane/btnBuy/btnGem"));
        // Back closes the popup, and one more previous reaches plane 3 with its two saved free
        // plays.
        GameRun.Do ("click UiShopBuyPlane/BACK", "wait 1", "click btnPrevPlane", "wait 0.3");
        Assert.Equal ("FREE PLAY: 2", Text ("UiHome/txtNumberReleasePlane"));
        Assert.Equal (0.85f, home.valueBarDamage.fillAmount, 3);
        Assert.True (buy.priceCrytalInGame.gameObject.activeSelf && buy.buttonGetFreeGem.activeSelf && !buy.priceSnowNoel.gameObject.activeSelf);
        Assert.False (home.lockPlaneObject.activeSelf || buy.buttonReleasePlane.activeSelf);
        // Space steps forward from 3 to 4, then wraps to 0, the owned starting plane with no
        // free-play text, no lock and no buy group.
        GameRun.Do ("key Space", "wait 0.3", "key Space", "wait 0.3");
        Assert.Equal ("STRIKER", Text ("UiHome/namePlane"));
        Assert.Equal ("", Text ("UiHome/txtNumberReleasePlane"));
        Assert.Equal (0, Player ().currentPlane);
        Assert.False (home.lockPlaneObject.activeSelf || home.groupBtnBuyPlane.activeSelf);
    }

    [Fact]
    public void DetailPopupOpensOverHomeAndBackOrEscapeClosesItWithoutTheQuitPrompt () {
        Home (0);
        GameRun.Do ("click UiHome/btnDetailPlant", "wait 1.2");
        Assert.True (GameRun.Find ("UIRoot/UiShopBuyPlane").activeSelf);
        // The popup raises the home page id from 1 to 2; Escape closes it and restores 1 without
        // printing the quit error.
        Assert.Equal (2, MenuManager.GetPage ("UiHome").id);
        GameRun.Do ("key Escape", "wait 1.5");
        Assert.DoesNotContain ("ERROR ESCAPE UIHOME", GameRun.Output);
        Assert.False (GameRun.Find ("UIRoot/UiShopBuyPlane").activeSelf);
        Assert.Equal (1, MenuManager.GetPage ("UiHome").id);
        // Opening the shop from the popup hides the popup and gives the shop page id 2.
        GameRun.Do ("click UiHome/btnDetailPlant", "wait 1.2", "click UiShopBuyPlane/btnOpenShop", "wait 0.5");
        Assert.Equal (2, MenuManager.GetPage ("UiShop").id);
        Assert.False (GameRun.Find ("UIRoot/UiShopBuyPlane").activeSelf);
    }

    [Fact]
    public void BuyingWithGemsTakesThePriceUnlocksAndSelectsThePlane () {
        // Plane 1 costs 30000 and plane 2 costs 50000, so buying both from 90000 leaves 10000.
        Home (90000);
        Next (1);
        Popup ("btnBuy/btnGem");
        Assert.Equal (1, PlayerPrefs.GetInt ("BuyedStarterPack"));
        Popup ();
        // Reopened on the owned plane 1, the popup hides the gem button; Space moves to plane 2,
        // where it shows again.
        Assert.False (GameRun.Find ("UIRoot/UiShopBuyPlane/btnBuy/btnGem").activeInHierarchy);
        GameRun.Do ("key Space", "wait 0.3");
        Assert.True (GameRun.Find ("UIRoot/UiShopBuyPlane/btnBuy/btnGem").activeInHierarchy);
        GameRun.Do ("click UiShopBuyPlane/btnBuy/btnGem", "wait 0.5");
        Popup ();
        // show prints each shown text as its path, a colon and its value.
        GameRun.Do ("show");
        Assert.Contains ("UiShopBuyPlane/txtGem: 10,000", GameRun.Output);
        Assert.True (Plane (1).unlockPlane && Plane (2).unlockPlane);
        Assert.Equal (new[] { 10000, 2 }, new[] { Player ().currentGems, Player ().currentPlane });
    }

    [Fact]
    public void BuyingWithCandyTakesTheSpecialGems () {
        // 11800 candy plus the 200 added on the first start makes 12000, and buying plane 4 spends
        // all of it.
        Home (0, 11800);
        GameRun.Do ("click btnPrevPlane", "wait 0.3");
        Popup ("btnBuy/btnCandy");
        Assert.True (Plane (4).unlockPlane);
        Assert.Equal (new[] { 0, 4 }, new[] { Player ().currentGemSpecial, Player ().currentPlane });
    }

    [Fact]
    public void TooFewGemsChangeNothingAndTooFewCandyShowsTheNotice () {
        // 49999 gems is one short of plane 2's 50000, and 11799 + 200 = 11999 candy is one short
        // of plane 4's 12000.
        Home (49999, 11799);
        Next (2);
        Popup ("btnBuy/btnGem", "BACK");
        GameRun.Do ("wait 1");
        // From plane 2, two more presses reach plane 4.
        Next (2);
        Popup ("btnBuy/btnCandy");
        Assert.False (Plane (2).unlockPlane || Plane (4).unlockPlane);
        // Neither failed purchase takes anything; only the candy one shows a notice.
        Assert.Equal (new[] { 49999, 11999 }, new[] { Player ().currentGems, Player ().currentGemSpecial });
        Assert.Equal ("YOU COLLECT MORE CANDY", Text ("Notice/contentNotifyMenu"));
    }

    [Fact]
    public void TheUnpaidStoreLeavesThePlaneLockedAndASucceedingStoreUnlocksIt () {
        Home (0);
        Next (2);
        Popup ("btnBuy/btnIAP");
        // The failed store purchase is printed with the product name, and the plane stays locked.
        Assert.Contains ("purchase failed (unpaid) RaidenAlpha", GameRun.Output);
        Assert.False (Plane (2).unlockPlane);
        // Once IAPManager.StandInSucceeds is set, the same button unlocks and selects plane 2.
        IAPManager.StandInSucceeds = true;
        GameRun.Do ("click UiShopBuyPlane/btnBuy/btnIAP");
        Assert.True (Plane (2).unlockPlane);
        Assert.Equal (2, Player ().currentPlane);
    }

    [Fact]
    public void AVideoGivesALockedPlaneThreeFreePlaysAndClosesThePopup () {
        Home (0);
        Next (2);
        Popup ("btnReleasePlane");
        Assert.Equal (3, Plane (2).numberRemains);
        Assert.Equal ("FREE PLAY: 3", Text ("UiHome/txtNumberReleasePlane"));
        Assert.False (GameRun.Find ("UIRoot/UiShopBuyPlane").activeSelf);
    }

    [Fact]
    public void AnUpgradeTakesItsPriceRaisesTheLevelAndSavesItAndEscapeReturnsHome () {
        Home (60000);
        // From 60000, the first cannon upgrade costs 2050 and leaves 57950; the next price shown
        // is 4100.
        GameRun.Do ("click UiHome/BtnUpgrade", "wait 2", "click UpgradeSystem/PanelUpgrade/Cannon/BtnUpgrade", "wait 1.2", "show");
        Assert.Contains ("UpgradeSystem/PanelUpgrade/Cannon/Price: 4,100", GameRun.Output);
        Assert.Contains ("UpgradeSystem/PanelUpgrade/txtGem: 57,950", GameRun.Output);
        var bar = GameRun.Find ("UpgradeSystem/PanelUpgrade/Cannon/Bar").GetComponentsInChildren<Image> ();
        // After one upgrade the bar lights its tenth image and not its ninth, in the order
        // GetComponentsInChildren returns them.
        Assert.True (bar[9].enabled && !bar[8].enabled);
        Assert.Equal (new[] { 57950, 1 }, new[] { Player ().currentGems, Player ().indexCannon });
        var a = new ProgressTargetAchievement { number = 4 };
        PlayerPrefsMapper.Load (a);
        // Achievement row 4 counts upgrades, and there is one so far.
        Assert.Equal (1, a.valueProgressA);
        GameRun.Do ("click UpgradeSystem/PanelUpgrade/btnShop", "wait 0.5");
        // The shop opened from upgrades gets page id 5 and hides the upgrade panel; the first
        // Escape brings the panel back and the second closes the upgrade page.
        Assert.Equal (5, MenuManager.GetPage ("UiShop").id);
        Assert.False (UpgradeSystem.Instance.panelUpgradeSys.activeSelf);
        GameRun.Do ("key Escape", "wait 1.5");
        Assert.True (UpgradeSystem.Instance.panelUpgradeSys.activeSelf);
        GameRun.Do ("key Escape", "wait 1");
        Assert.Null (GameObject.Find ("UpgradeSystem"));
        Assert.True (GameRun.Find ("UIRoot/UiHome").activeSelf);
    }

    [Fact]
    public void UpgradesShowTierAndBarRefuseWithoutGemsAndStopAtTheCap () {
        // Missile index 23 reads level 2 with three lit bar images, WingMan 10 reads level 1 with
        // all images lit, and Shield 100 is at the cap.
        Home (2000, 0, () => PlayerPrefsMapper.Save (new DataPlayer { currentGems = 2000, indexMissile = 23, indexWingMan = 10, indexShield = 100 }));
        GameRun.Do ("click UiHome/BtnUpgrade", "wait 2", "show");
        Assert.Contains ("Missile/Level: 2", GameRun.Output);
        Assert.Contains ("WingMan/Level: 1", GameRun.Output);
        Assert.Equal (3, Array.FindAll (GameRun.Find ("UpgradeSystem/PanelUpgrade/Missile/Bar").GetComponentsInChildren<Image> (), i => i.enabled).Length);
        Assert.All (GameRun.Find ("UpgradeSystem/PanelUpgrade/WingMan/Bar").GetComponentsInChildren<Image> (), i => Assert.True (i.enabled));
        GameRun.Do ("click PanelUpgrade/Shield/BtnUpgrade", "wait 0.5");
        Assert.Equal ("UPGRADE FULL", Text ("PanelNotify/Content"));
        // 2000 gems cannot pay for MaxPowerUp at 0; neither refusal changes gems or indexes.
        GameRun.Do ("click PanelNotify/BtnClose", "wait 0.5", "click PanelUpgrade/MaxPowerUp/BtnUpgrade", "wait 0.5");
        Assert.Equal ("UPGRADE FAILED. MORE GEM", Text ("PanelNotify/Content"));
        Assert.Equal (new[] { 2000, 0, 100 }, new[] { Player ().currentGems, Player ().indexMaxPowerUp, Player ().indexShield });
    }

    // The lines `show` prints of the level-select page after the commands.
    static string[] LevelSelectTexts (params string[] commands) {
        // The output length is taken before the commands, so earlier show lines cannot match.
        int from = GameRun.Output.Length;
        GameRun.Do (commands);
        GameRun.Do ("show");
        // Keeps only level-select lines; an empty array means the page printed none because it was
        // hidden.
        return Array.FindAll (GameRun.Output.Substring (from).Split ('\n'), l => l.StartsWith ("SelectLevel/"));
    }

    [Fact]
    public void UpgradesAndTheShopOpenedFromLevelSelectHideItAndBackShowsItAgain () {
        Home (2000);
        Assert.Contains ("SelectLevel/txtCurrentGems: 2,000", LevelSelectTexts ("click UiHome/BoxButton/btnMission", "wait 3"));
        Assert.Empty (LevelSelectTexts ("click SelectLevel/btnUpgrade", "wait 2"));
        // Upgrades opened from level select keep their own background hidden.
        Assert.False (UpgradeSystem.Instance.backgroundObject.activeSelf);
        Assert.Contains ("SelectLevel/txtCurrentGems: 2,000", LevelSelectTexts ("click UpgradeSystem/PanelUpgrade/BACK", "wait 1"));
        Assert.Null (GameObject.Find ("UpgradeSystem"));
        Assert.Empty (LevelSelectTexts ("click SelectLevel/btnShop", "wait 0.5"));
        Assert.True (GameRun.Find ("UIRoot/UiShop").activeSelf);
        // Escape from the shop shows level select again, with its gem label.
        Assert.Contains ("SelectLevel/txtCurrentGems: 2,000", LevelSelectTexts ("key Escape", "wait 1.5"));
        Assert.False (GameRun.Find ("UIRoot/UiShop").activeSelf);
        GameRun.Do ("click SelectLevel/btnBack", "wait 1");
        Assert.Null (GameObject.Find ("SelectLevel"));
    }

    [Fact]
    public void GemLabelsFollowEveryChangeAndTheBadgeShowsWhenAnUpgradeIsAffordable () {
        Home (1000);
        // 1000 gems cannot pay for any upgrade, so the home upgrade button shows no badge; after
        // the restart, 32050 gems can.
        Assert.Same (EffectButtonHome.Instance.spriteNone, EffectButtonHome.Instance.btnUpgrade.sprite);
        GameRun.Restart (() => PlayerPrefsMapper.Save (new DataPlayer { currentGems = 32050 }));
        var fx = EffectButtonHome.Instance;
        Assert.Same (fx.sprSpriteUpgradeReady, fx.btnUpgrade.sprite);
        GameRun.Do ("click UiHome/BoxButton/btnShop", "wait 0.5", "key Escape", "wait 1.5", "click BoxButton/btnAchievement", "wait 0.5", "key Escape", "wait 1.5");
        Next (1);
        // Buying plane 1 for 30000 leaves 2050.
        Popup ("btnBuy/btnGem");
        // After visiting the shop and achievements, the list holds three labels, and each is
        // updated to 2,050.
        Assert.Equal (3, MenuManager.Instance.listTextGemPlayer.Count);
        Assert.All (MenuManager.Instance.listTextGemPlayer, t => Assert.Equal ("2,050", t.text));
    }
}
