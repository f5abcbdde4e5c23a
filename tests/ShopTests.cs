/*
 * Exercises the gem shop, home offers, the auto popup, event-mode tickets and the event shop. Each
 * test seeds a save, clicks through GameRun, then reads the saved player, planes and PlayerPrefs
 * keys. Start writes three returning-player flags and today's gift date, unlocks plane 0 and saves
 * the given DataPlayer; extra prefs are applied after the defaults. Store purchases through
 * IAPManager grant nothing until a test sets StandInSucceeds to true. Some tests call Start again
 * partway through to run a second case from a new seed, and Restart checks that values survive a
 * reload.
 */
using System;
using System.Linq;
using Assets.Plugins.EntityToPlayerPrefs;
using EasyMobile;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// Gem shop, home offers, the automatic promo popup, event mode and the event shop.
public class ShopTests {

    // Home on a save of a played game (no gift due today) with the given player record and saved values.
    static void Start (DataPlayer p, params (string, object)[] prefs) {
        GameRun.Start (() => {
            // The defaults come first and the caller's pairs are concatenated after them, so a
            // repeated key is written twice and the caller's value wins. Ints go through SetInt;
            // any other value is cast to string, and a non-string would throw
            // InvalidCastException.
            foreach (var (k, v) in new (string, object)[] { ("Update2.0.4.1", 1), ("FirstPlayGame", 1), ("Bonus_Update", 1) }.Concat (prefs))
                if (v is int i) PlayerPrefs.SetInt (k, i); else PlayerPrefs.SetString (k, (string)v);
            // Stamping today as the last gift date means startup sees no new day, so no gift
            // interrupts home.
            PlayerPrefs.SetString ("LastGiftDateTime", DateTime.Now.ToLongDateString ());
            PlayerPrefsMapper.Save (new DataReleasePlane { number = 0, unlockPlane = true });
            PlayerPrefsMapper.Save (p);
        });
    }

    /// <summary>
    /// A missing object and an inactive one both count as not shown.
    /// </summary>
    static bool Shown (string path) { var g = Engine.FindPath (path); return g != null && g.activeInHierarchy; }
    static string Notice { get { return Text ("MenuManager/Notice/contentNotifyMenu"); } }
    /// <summary>
    /// Builds a time stamp the given seconds from now, in DateTime.ToBinary form as text, for the
    /// timer keys; a negative count puts it in the past.
    /// </summary>
    static string Stamp (double seconds) { return DateTime.Now.AddSeconds (seconds).ToBinary ().ToString (); }

    [Fact]
    public void GemShopFromHomeSellsOnlyWhatTheStorePaysFor () {
        Start (new DataPlayer { currentGems = 5000 });
        GameRun.Do ("click UiHome/BoxButton/btnShop", "click UiShop/TabMisc");
        Assert.True (Shown ("UIRoot/UiShop/MiscShop"));
        Assert.False (Shown ("UIRoot/UiShop/GemShop"));
        // Before the store succeeds, clicking ItemG1 leaves the 5000 gems and BuyedFirstRecharge
        // at 0.
        GameRun.Do ("click UiShop/TabGem", "click GemShop/ItemG1", "wait 1");
        Assert.Equal (5000, Player ().currentGems);
        Assert.Equal (0, PlayerPrefs.GetInt ("BuyedFirstRecharge"));
        IAPManager.StandInSucceeds = true;
        GameRun.Do ("click GemShop/ItemG1", "wait 1");
        // With StandInSucceeds set, the same item adds 10,000 (5000 + 10000 = 15000), which is
        // shown with a thousands separator, and sets BuyedFirstRecharge to 1.
        Assert.Equal (15000, Player ().currentGems);
        Assert.Equal ("15,000", Text ("UIRoot/UiShop/txtGem"));
        Assert.Equal ("YOU RECEIVED 10,000 GEMS", Text ("UIRoot/UiShop/Notify/txtContent"));
        Assert.Equal (1, PlayerPrefs.GetInt ("BuyedFirstRecharge"));
        GameRun.Do ("click UiShop/BACK", "wait 1");
        Assert.True (Shown ("UIRoot/UiHome"));
        Assert.False (Shown ("UIRoot/UiShop"));
    }

    [Fact]
    public void ShopBackReturnsToThePageThatOpenedIt () {
        Start (new DataPlayer ());
        // Pressing BACK in a shop opened from the plane page returns to that page, with home still
        // active under it.
        GameRun.Do ("click UiHome/btnDetailPlant", "wait 1", "click UiShopBuyPlane/btnOpenShop", "wait 0.5", "click UiShop/BACK", "wait 0.5");
        Assert.True (Shown ("UIRoot/UiShopBuyPlane"));
        Assert.True (Shown ("UIRoot/UiHome"));
        // Opening from achievements returns there and hides the shop.
        GameRun.Do ("click UiShopBuyPlane/BACK", "wait 1", "click UiHome/BoxButton/btnAchievement", "click UiAchievement/btnOpenShop", "wait 0.5", "click UiShop/BACK", "wait 0.5");
        Assert.True (Shown ("UIRoot/UiAchievement"));
        Assert.False (Shown ("UIRoot/UiShop"));
    }

    [Fact]
    public void ShopPacksGrantTheirGoodsAndKeepThemOverARestart () {
        Start (new DataPlayer ());
        IAPManager.StandInSucceeds = true;
        // The bonus pack unlocks plane 2 and not plane 3.
        GameRun.Do ("click UiHome/BoxButton/btnShop", "click UiShop/TabPack", "click PackShop/unlockpurpleraiderwithbonus");
        Assert.True (Plane (2).unlockPlane);
        Assert.False (Plane (3).unlockPlane);
        GameRun.Do ("click PackShop/ItemP3", "click PackShop/ItemP1", "click PackShop/ItemP4",
            "click UiShop/TabMisc", "click MiscShop/doublegem", "click MiscShop/onemorelives", "wait 1");
        Assert.Equal ("THREE LIVES EVERY LEVEL", Text ("UIRoot/UiShop/Notify/txtContent"));
        // Restart reloads from saved prefs, so the totals below prove the goods were stored, not
        // only shown.
        GameRun.Restart ();
        var p = Player ();
        Assert.Equal (new[] { 35000, 15, 15, 110 }, new[] { p.currentGems, p.currentShield, p.currentSkill, p.indexCannon });
        Assert.True (Plane (4).unlockPlane);
        // Each bought item sets its own flag to 1.
        Assert.Equal (new[] { 1, 1, 1, 1 }, new[] { "BuyedStarterPack", "AUNLOCPLA", "ControlDoubleGem", "ControlOneMoreLives" }.Select (k => PlayerPrefs.GetInt (k)));
    }

    [Fact]
    public void HomeOffersShowByFlagsAndFirstRechargeGivesItsGiftOnce () {
        // With BuyedFirstRecharge at 1, the first-recharge gift is open. Collecting it moves the
        // flag to 2 and hides the button, so it is given once.
        Start (new DataPlayer (), ("BuyedFirstRecharge", 1), ("SpecialOfferSaleOff", 2));
        Assert.True (Shown ("UIRoot/UiHome/btnStarterPack"));
        // The special-offer countdown starts at eight hours, so right after startup it reads
        // 07:59.
        Assert.StartsWith ("07:59:", Text ("UIRoot/UiHome/btnSpecialOffers/txtTimer"));
        GameRun.Do ("click UiHome/btnFirstRecharge", "wait 1");
        Assert.True (Shown ("UIRoot/UiHome/PopupOffers/FirstRecharge"));
        GameRun.Do ("click FirstRecharge/btnGet", "wait 1");
        var p = Player ();
        Assert.Equal (new[] { 10000, 5, 5, 2 }, new[] { p.currentGems, p.currentShield, p.currentSkill, PlayerPrefs.GetInt ("BuyedFirstRecharge") });
        Assert.False (Shown ("UIRoot/UiHome/btnFirstRecharge"));
        Assert.False (Shown ("UIRoot/UiHome/PopupOffers"));
    }

    [Fact]
    public void OffersFollowTheStoreTheTimerAndTheFirstRechargeFlag () {
        // getRandomIndexSpecialOffer 0 makes the special-offer button open Offer3.
        Start (new DataPlayer (), ("SpecialOfferSaleOff", 2), ("getRandomIndexSpecialOffer", 0));
        GameRun.Do ("click UiHome/btnSpecialOffers", "wait 1", "click Offer3/btnBuy");
        // A failed store purchase leaves Offer3 open and grants no gems.
        Assert.True (Shown ("UIRoot/UiHome/PopupOffers/Offer3"));
        Assert.Equal (0, Player ().currentGems);
        IAPManager.StandInSucceeds = true;
        GameRun.Do ("click Offer3/btnBuy", "wait 1", "click UiHome/btnStarterPack", "wait 1", "click StarterPack/btnBuy", "wait 1");
        // Offer3 and the starter pack together give 85000 gems and unlock plane 1. They also set
        // VertifyDay2Day3 and hide the popup and both offer buttons.
        Assert.Equal (85000, Player ().currentGems);
        Assert.True (Plane (1).unlockPlane);
        Assert.Equal (1, PlayerPrefs.GetInt ("VertifyDay2Day3"));
        Assert.False (Shown ("UIRoot/UiHome/PopupOffers"));
        Assert.False (Shown ("UIRoot/UiHome/btnSpecialOffers"));
        Assert.False (Shown ("UIRoot/UiHome/btnStarterPack"));
        UnityEngine.Random.InitState (0); // draws the third of the three deals
        GameRun.Do ("click UiHome/btnBestDeal", "wait 1");
        Assert.True (Shown ("UIRoot/UiHome/PopupOffers/Offer5"));

        // Second case: SpecialOfferSaleOff 3 with a running timer stamped one second in the past,
        // so the special-offer button stays hidden.
        Start (new DataPlayer (), ("SpecialOfferSaleOff", 3), ("RunSpecialOfferTimer", 1), ("timerSpecialOffers", Stamp (-1)));
        Assert.False (Shown ("UIRoot/UiHome/btnSpecialOffers"));
        // With no first recharge bought, the gift button opens the gem shop and grants nothing.
        GameRun.Do ("click UiHome/btnFirstRecharge", "wait 1", "click FirstRecharge/btnGet", "wait 1");
        Assert.True (Shown ("UIRoot/UiShop/GemShop"));
        Assert.Equal (0, Player ().currentGems);
    }

    [Fact]
    public void PromoPopupAfterDeathsShowsStarterPackThenSpecialOffer () {
        Start (new DataPlayer (), ("SpecialOfferSaleOff", 2), ("getRandomIndexSpecialOffer", 1));
        // PopupAutoManager is a persistent singleton, so the test sets its death count directly.
        var auto = PersistentSingleton<PopupAutoManager>.Instance;
        auto.numberDeadInSession = 2;
        // Coming home from the shop gives the auto popup a two-second chance to check the count.
        GameRun.Do ("click UiHome/BoxButton/btnShop", "click UiShop/BACK", "wait 2");
        Assert.True (Shown ("UIRoot/UiHome/PopupOffers/StarterPack"));
        // With 2 deaths it shows the starter pack and the count becomes 1; below, 3 deaths with
        // getRandomIndexSpecialOffer 1 show Offer4 and the count becomes 0.
        Assert.Equal (1, auto.numberDeadInSession);
        auto.numberDeadInSession = 3;
        GameRun.Do ("click PopupOffers/btnExit", "wait 1", "click UiHome/BoxButton/btnShop", "click UiShop/BACK", "wait 2");
        Assert.True (Shown ("UIRoot/UiHome/PopupOffers/Offer4"));
        Assert.Equal (0, auto.numberDeadInSession);
    }

    [Fact]
    public void EventModeSpendsATicketAndLoadsTheEventLevel () {
        Start (new DataPlayer (), ("NumberLeftSelectNewMode", 3));
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1");
        // With three tickets the popup reads 3/3. The fighter button spends one, saves 2 and loads
        // the LevelEvent scene.
        Assert.Equal ("3/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
        GameRun.Do ("click Buttons/btnFighter", "wait 1");
        Assert.Equal (2, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
        Assert.Equal ("LevelEvent", SceneManager.GetActiveScene ().name);
    }

    [Fact]
    public void EventModeTicketsComeFromTimerGemsAndAdsAndNeedAUsablePlane () {
        // Plane 1 is not unlocked in this save, since only plane 0 is. Event mode refuses with a
        // notice, and the popup stays closed.
        Start (new DataPlayer { currentPlane = 1 });
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1");
        Assert.Equal ("YOUR PLANE NOT UNLOCK!", Notice);
        Assert.False (Shown ("UIRoot/UIPopupSelectMode"));
        // After the restart, plane 1 is still locked but has numberRemains 2; it is accepted, and
        // playing uses one of its remaining uses.
        GameRun.Restart (() => PlayerPrefsMapper.Save (new DataReleasePlane { number = 1, numberRemains = 2 }));
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1", "click Buttons/btnFighter");
        Assert.Equal (1, Plane (1).numberRemains);
        Assert.Equal (0, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));

        // A ticket costs 1000 gems (1500 becomes 500 in the test below), so 900 gems are too few:
        // the gem shop opens and the gems are kept.
        Start (new DataPlayer { currentGems = 900 }, ("NumberLeftSelectNewMode", 0), ("unbisedTimeLeftNumber", Stamp (300)));
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1");
        Assert.Equal ("0/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
        GameRun.Do ("click Buttons/btnSpendGemToPlay", "wait 1");
        Assert.True (Shown ("UIRoot/UiShop/GemShop"));
        Assert.Equal (900, Player ().currentGems);

        // With one ticket and a stamp already past, opening the popup adds a ticket and starts a
        // new ten-minute countdown, reading just under 00:10:00.
        Start (new DataPlayer (), ("NumberLeftSelectNewMode", 1), ("unbisedTimeLeftNumber", Stamp (-1)));
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1");
        Assert.Equal ("2/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
        Assert.StartsWith ("00:09:5", Text ("UIRoot/UIPopupSelectMode/txtTimer"));
        Assert.Equal (2, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
    }

    [Fact]
    public void AfterAnEventLevelTheTimerBringsATicketBackInTenMinutes () {
        // The refill stamp left by the timer that brought the third ticket is still ahead.
        Start (new DataPlayer (), ("NumberLeftSelectNewMode", 3), ("unbisedTimeLeftNumber", Stamp (300)));
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1", "click Buttons/btnFighter", "wait 2");
        GameRun.Restart ();
        GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1");
        Assert.Equal ("2/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
        // After the restart the countdown reads just under ten minutes instead of the 300 seconds
        // left on the old stamp; waiting 600 seconds brings the count back to 3.
        Assert.StartsWith ("00:09:5", Text ("UIRoot/UIPopupSelectMode/txtTimer"));
        GameRun.Do ("wait 600");
        Assert.Equal ("3/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
    }

    [Fact]
    public void TicketsBoughtWithGemsOrAVideoAreKeptOverARestart () {
        // The same case runs once per button, and Start reseeds the save each time.
        foreach (var button in new[] { "btnSpendGemToPlay", "btnFreeToPlay" }) {
            Start (new DataPlayer { currentGems = 1500 }, ("NumberLeftSelectNewMode", 0), ("unbisedTimeLeftNumber", Stamp (300)));
            GameRun.Do ("click UiHome/BoxButton/btnSurvial", "wait 1", "click Buttons/" + button);
            Assert.Equal ("1/3", Text ("UIRoot/UIPopupSelectMode/txtLeft"));
            GameRun.Restart ();
            Assert.Equal (1, PlayerPrefs.GetInt ("NumberLeftSelectNewMode"));
            // The gem button takes 1000 gems; the free button takes none.
            Assert.Equal (button == "btnFreeToPlay" ? 1500 : 500, Player ().currentGems);
        }
    }

    [Fact]
    public void EventShopSellsTheFrozenAceForCandyAndTheCandyStaysPaid () {
        Start (new DataPlayer { currentGemSpecial = 12500 });
        GameRun.Do ("click UiHome/btnEvent", "wait 1");
        Assert.Equal ("12500", Text ("UIRoot/UIEventShop/txtCandy"));
        // The event timer starts at 21 days and shows days before hours, so right after it starts
        // it reads 20d23:59.
        Assert.StartsWith ("20d23:59:", Text ("UIRoot/UIEventShop/txtTimer"));
        GameRun.Do ("click UIEventShop/btnBuyPlane", "wait 1");
        // The Frozen Ace costs 12000 candy: 12500 - 12000 = 500 left.
        Assert.Equal ("500", Text ("UIRoot/UIEventShop/txtCandy"));
        Assert.Equal ("PURCHASED FROZEN ACE SUCCESS", Notice);
        Assert.False (Shown ("UIRoot/UIEventShop/btnBuyPlane"));
        GameRun.Restart ();
        Assert.Equal (500, Player ().currentGemSpecial);
        // The Frozen Ace is plane 4, and its unlock survives the restart along with the lowered
        // candy.
        Assert.True (Plane (4).unlockPlane);
    }

    [Fact]
    public void EventShopTakesCandyOnlyWhenThereIsEnoughAndEndsAfterTwentyOneDays () {
        Start (new DataPlayer { currentGemSpecial = 1500 });
        GameRun.Do ("click UiHome/btnEvent", "click UIEventShop/btnBuyPlane", "wait 1");
        // With 1500 candy the plane purchase fails with the candy-or-internet notice.
        Assert.Equal ("YOU COLLECT MORE CANDY OR CHECK INTERNET", Notice);
        // Shield and gem together spend all 1500 candy, so the skill purchase then fails with the
        // plain notice.
        GameRun.Do ("click UIEventShop/btnBuyShield", "click UIEventShop/btnBuyGem", "wait 1");
        GameRun.Do ("click UIEventShop/btnBuySkill", "wait 1");
        Assert.Equal ("YOU COLLECT MORE CANDY", Notice);
        GameRun.Do ("click UIEventShop/btnBuyPackOne");
        var p = Player ();
        // PackOne adds nothing at this point, as the unchanged totals show.
        Assert.Equal (new[] { 0, 10000, 10, 0 }, new[] { p.currentGemSpecial, p.currentGems, p.currentShield, p.currentSkill });
        IAPManager.StandInSucceeds = true;
        GameRun.Do ("click UIEventShop/btnBuyPackTwo", "click UIEventShop/btnBuyPlaneIAP");
        // Once store purchases succeed, PackTwo and the IAP plane button give 12000 candy and
        // unlock plane 4.
        Assert.Equal (12000, Player ().currentGemSpecial);
        Assert.True (Plane (4).unlockPlane);

        // Second case: the event timer is set up with its stamp one second past, so it reads
        // EXPERIED and the home event button is turned off.
        Start (new DataPlayer (), ("SetupTimerEvent2", 1), ("timerEvent", Stamp (-1)));
        GameRun.Do ("click UiHome/btnEvent", "wait 1");
        Assert.Equal ("EXPERIED", Text ("UIRoot/UIEventShop/txtTimer"));
        Assert.False (GameRun.Find ("UIRoot/UiHome/btnEvent").activeSelf);
    }
}
