/*
 * Plays Level3 with seeded randomness and checks pickups, gun levels, max power, missiles, the
 * shield, skills, slowed time, lives, pause, and the continue and defeat flow. Play writes
 * "key=value" PlayerPrefs on top of fixed defaults, seeds the generator and enters the level
 * through the menus. Each test then advances time with "wait", acts with clicks, drags and keys,
 * and asserts on the player components, live objects matched by name prefix, Chronos clock scales,
 * UI texts and the saved DataPlayer_0_ values. Every assert depends on the sum of the waits before
 * it.
 */
using System;
using System.Linq;
using Chronos;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;
using Player = ZenveZa.QuickAccess.Player;

// Level3: four carriers stop at (0,-2.9) just above the plane and each drops an item into its magnet
// (seed 1: the second drop is a level-up); then two divers fall through x=0 and a shooter fires at x=2.
public class CombatTests {
    static void Play (string keys = "") {
        GameRun.Start (() => {
            // Extra keys are appended after the defaults and set in order, so a repeated key takes
            // the later value: DataPlayer_0_currentGems=1200 overrides 3000. RemoveEmptyEntries
            // drops the empty entry left by the trailing space when keys is empty.
            foreach (var k in ("FirstPlayGame=1 Update2.0.4.1=1 AUNLOCPLA=1 DataLevel_2_unlock=1 DataPlayer_0_currentGems=3000 " + keys).Split (' ', StringSplitOptions.RemoveEmptyEntries))
                PlayerPrefs.SetInt (k.Split ('=')[0], int.Parse (k.Split ('=')[1]));
            // prepare runs after Restart seeds the generator with 0 and before Program.Start, so
            // seed 1 is the one the level draws from.
            UnityEngine.Random.InitState (1);
            SkillCallSupport.tweenTimerBomb = null; // a static of the last run's level
        });
        GameRun.Do ("click UiHome/BoxButton/btnMission", "wait 2", "click SelectLevel/Level3", "wait 6", "tap");
    }

    /// <summary>
    /// Looked up on each access rather than kept across waits.
    /// </summary>
    static PlayerState Ps { get { return Player.gameObject.GetComponent<PlayerState> (); } }
    static PlayerHealth Ph { get { return Ps.GetComponent<PlayerHealth> (); } }
    /// <summary>
    /// For example, Saved ("currentGems") reads DataPlayer_0_currentGems.
    /// </summary>
    static int Saved (string key) { return PlayerPrefs.GetInt ("DataPlayer_0_" + key); }
    /// <summary>
    /// Active objects whose names start with the prefix, so "PlayerBullet" also matches
    /// PlayerBullet1 to PlayerBullet5.
    /// </summary>
    static GameObject[] Live (string prefix) { return Engine.AllObjects.Where (o => o.activeInHierarchy && o.name.StartsWith (prefix)).ToArray (); }
    /// <summary>
    /// The last entry of aliveEnemy.
    /// </summary>
    static ZenveZa.BaseEnemy Enemy { get { return ZenveZa.LevelManager.aliveEnemy.Last (); } }
    static float Clock (string key) { return Timekeeper.instance.Clock (key).localTimeScale; }
    /// <summary>
    /// The enabled flag of each heart Image under uiHearth, in hierarchy order.
    /// </summary>
    static bool[] Hearts { get { return GameRun.Find ("UIInGame/uiHearth").GetComponentsInChildren<Image> ().Select (h => h.enabled).ToArray (); } }
    /// <summary>
    /// up.x is minus the sine of the z tilt, so 0.05 lets through about 3 degrees either side of
    /// straight up.
    /// </summary>
    static bool Angled (GameObject b) { return Math.Abs (b.transform.up.x) > 0.05f; }

    [Fact]
    public void PickUpsGiveGemsThroughTheMagnetAndALevelUpRaisesTheGunAndBringsTheWingman () {
        Play ();
        GameRun.Do ("wait 4");
        // At 4 s, the first drops have paid gems but brought no level-up yet, and the score text
        // shows the gem count.
        Assert.Equal (0, Ps.LevelGunNumber);
        Assert.Empty (Live ("WingMan0"));
        Assert.True (Ph.ValueCGems > 0);
        Assert.Equal (Ph.ValueCGems.ToString (), Text ("UIInGame/uiTop/textScoreValue"));
        // Two seconds later the level-up arrives: gun level 1, one wingman firing, and at least
        // one level-1 bullet more than 0.1 from x = 0.
        GameRun.Do ("wait 2");
        Assert.Contains ("play Nhat_powerup", GameRun.Output);
        Assert.Equal (1, Ps.LevelGunNumber);
        Assert.Single (Live ("WingMan0"));
        Assert.NotEmpty (Live ("WingManBullet"));
        Assert.Contains (Live ("PlayerBullet1"), b => Math.Abs (b.transform.position.x) > 0.1f);
    }

    [Fact]
    public void MaxPowerRunsItsTimeAndUpgradesAddDamage () {
        // Max power is unlocked, and the cannon and wingman upgrades are set to 50.
        Play ("ControlMaxPowerUp=1 DataPlayer_0_indexCannon=50 DataPlayer_0_indexWingMan=50");
        GameRun.Do ("wait 2");
        Assert.Equal (4, Ps.LevelGunNumber);
        Assert.NotEmpty (Live ("PlayerBullet4"));
        Assert.DoesNotContain (Live ("WingManBullet"), Angled);
        var trigger = Enemy.GetComponent<EnemyTrigger> ();
        // Normal bullet damage per gun level runs from 10, up by 4, to 30; the wingman does 12 and
        // the missile 8.
        Assert.Equal (new[] { 10, 14, 18, 22, 26, 30 }, trigger.damageBulletNormal);
        Assert.Equal (12, trigger.damageBulletWingMan);
        Assert.Equal (8, trigger.damageBulletMissile);
        // Max power starts by 6 s with level-5 bullets. By 8.5 s the wingman bullets are angled
        // and the timer bar is down to 0.01–0.3. By 11.5 s the state is Normal again at gun level
        // 4.
        GameRun.Do ("wait 4");
        Assert.Contains ("play PowUp_01", GameRun.Output);
        Assert.Equal (PlayerState.StateGunLevel.MaxPowerLevel, Ps.stateGunLevel);
        Assert.NotEmpty (Live ("PlayerBullet5"));
        GameRun.Do ("wait 2.5");
        Assert.Contains (Live ("WingManBullet"), Angled);
        Assert.InRange (TimerBarMaxPowerUp.instance.barTimer.fillAmount, 0.01f, 0.3f);
        GameRun.Do ("wait 3");
        Assert.Equal (PlayerState.StateGunLevel.Normal, Ps.stateGunLevel);
        Assert.Equal (4, Ps.LevelGunNumber);
    }

    [Fact]
    public void MissilesHomeOnTheEnemyAndDeadZoneReturnsBullets () {
        Play ();
        // The drag puts the plane at (-3, -4.25), off the enemy's column, so the missiles must
        // turn: at least one must point more than 10° from 90°.
        GameRun.Do ("wait 1.5", "drag -3 -4.25", "wait 1.5");
        Assert.Contains (Live ("PlayerMissile"), m => Math.Abs (m.transform.eulerAngles.z - 90) > 10);
        // HP starts at 30 and each missile takes 8, so 30 - 14 = 16 is two hits. The range
        // requires at least one hit and no kill.
        Assert.InRange (Enemy.currentHP, 1, 29);
        Assert.Equal (0, (30 - Enemy.currentHP) % 8);
        Assert.DoesNotContain (Live ("PlayerBullet"), b => b.transform.position.y > 12.5f);
    }

    [Fact]
    public void ShieldFromStockIsSavedAndBlocksHits () {
        Play ("DataPlayer_0_currentShield=1");
        // With one shield in stock, the shield is used at 10 s: the stock and its label drop to 0
        // and the shield object turns on.
        GameRun.Do ("wait 10", "click UIInGame/btnShield");
        Assert.Equal (0, Saved ("currentShield"));
        Assert.Equal ("0", Text ("UIInGame/btnShield/txtShield"));
        Assert.True (Ps.shieldObj.activeSelf);
        // At 12.5 s the cooldown bar is 0.1–0.4 full, the single life is intact and no hit shake
        // has been logged; by 15.3 s the shield is off.
        GameRun.Do ("wait 2.5");
        Assert.InRange (HudManager.Instance.fillbarCooldownShield.fillAmount, 0.1f, 0.4f);
        Assert.Equal (1, Ph.Live);
        Assert.DoesNotContain ("ShakeHit", GameRun.Output);
        GameRun.Do ("wait 2.8");
        Assert.False (Ps.shieldObj.activeSelf);
    }

    [Fact]
    public void ASkillPickedInLevelIsUsedBeforeTheStock () {
        // No shield in stock and one skill in stock.
        Play ("DataPlayer_0_currentShield=0 DataPlayer_0_currentSkill=1");
        // With no shield in stock, the shield click does nothing.
        GameRun.Do ("wait 1", "click UIInGame/btnShield");
        Assert.False (Ps.shieldObj.activeSelf);
        // Waits up to 12 s for a skill picked up during the level.
        Assert.True (Engine.RunUntil (() => Text ("UIInGame/btnSkill/txtSkillInGame") == "1", 12));
        // Two clicks in one step: the label shows 0 but the stock still holds 1, so the in-level
        // skill was spent and the second click did not take from the stock.
        GameRun.Do ("click UIInGame/btnSkill", "click UIInGame/btnSkill");
        Assert.Equal ("0", Text ("UIInGame/btnSkill/txtSkillInGame"));
        Assert.Equal (1, Saved ("currentSkill"));
        // After 1.5 s, a further click draws on the stock.
        GameRun.Do ("wait 1.5", "click UIInGame/btnSkill");
        Assert.Equal (0, Saved ("currentSkill"));
    }

    [Fact]
    public void SkillFromStockHitsEveryEnemyAndClearsBullets () {
        Play ("DataPlayer_0_currentSkill=1");
        // After 13 s under the enemy, there are enemy bullets to clear. The skill removes them all
        // at once and, 0.5 s later, has taken at least 100 HP.
        GameRun.Do ("wait 1.5", "drag -2 -4.25", "wait 13");
        int hp = Enemy.currentHP;
        Assert.NotEmpty (Live ("EnemyBullet"));
        GameRun.Do ("click UIInGame/btnSkill");
        Assert.Empty (Live ("EnemyBullet"));
        Assert.Equal (0, Saved ("currentSkill"));
        GameRun.Do ("wait 0.5");
        Assert.True (hp - Enemy.currentHP >= 100);
        Assert.Contains ("Camera shake: ShakeHit", GameRun.Output);
    }

    // Under the shooter (HP 900) at x=2: the skill hurts it, goes back to the pool and comes again.
    [Theory]
    [InlineData (1)]
    [InlineData (2)]
    [InlineData (3)]
    public void SkillsOfPlanesOneToThreeHurtEndAndComeAgain (int plane) {
        // Two skills are in stock, so the skill can be fired twice.
        Play ("DataPlayer_0_currentPlane=" + plane + " DataPlayer_0_currentSkill=2");
        GameRun.Do ("wait 1.5", "drag 2 -4.25");
        ZenveZa.BaseEnemy shooter = null;
        // The shooter is the enemy with max HP 900; the y < 5 condition waits until it is below y
        // = 5.
        Assert.True (Engine.RunUntil (() => (shooter = ZenveZa.LevelManager.aliveEnemy.Find (e => e.maxHP == 900 && e.transform.position.y < 5)) != null, 15));
        int hp = shooter.currentHP;
        GameRun.Do ("click UIInGame/btnSkill");
        // The skill object is named "Skill" plus the plane number, such as Skill2 for plane 2.
        // Exactly one must exist, it must deal at least 500 damage within 1.5 s, and it must be
        // gone within 3 s before the second use.
        Assert.Single (Live ("Skill" + plane));
        Assert.True (Engine.RunUntil (() => hp - shooter.currentHP >= 500, 1.5f));
        Assert.True (Engine.RunUntil (() => Live ("Skill" + plane).Length == 0, 3));
        GameRun.Do ("click UIInGame/btnSkill");
        Assert.Single (Live ("Skill" + plane));
        Assert.True (Engine.RunUntil (() => Live ("Skill" + plane).Length == 0, 3));
    }

    [Fact]
    public void TimeBombSlowsEnemiesAndTimeThenEndsAndComesAgainFromTheStock () {
        Play ("DataPlayer_0_currentPlane=4 DataPlayer_0_currentSkill=2");
        GameRun.Do ("wait 2", "click UIInGame/btnSkill");
        // Plane 4's skill sets both the global time and the Enemy clock to 0.2.
        Assert.Equal (0.2f, Time.timeScale);
        Assert.Equal (0.2f, Clock ("Enemy"));
        // Pausing and resuming must bring back the slowed 0.2, not 1, while the Player clock stays
        // at 1.
        GameRun.Do ("click UIInGame/uiTop/btnPause", "click UIPause/btnCountinue", "wait 1");
        Assert.Equal (0.2f, Time.timeScale);
        Assert.Equal (1f, Clock ("Player"));
        // Sixteen seconds later, everything is back to 1 and Skill4 is gone.
        GameRun.Do ("wait 16");
        Assert.Equal (1f, Time.timeScale);
        Assert.Equal (1f, Clock ("Enemy"));
        Assert.Empty (Live ("Skill4"));
        GameRun.Do ("click UIInGame/btnSkill");
        // The tuple checks the time scale and the saved stock in one assert: 0.2, with the last of
        // the two skills spent.
        Assert.Equal ((0.2f, 0), (Time.timeScale, Saved ("currentSkill")));
        GameRun.Do ("wait 16");
        Assert.Equal (1f, Time.timeScale);
        Assert.Empty (Live ("Skill4"));
    }

    // No level holds a wheel: one beside the menu on the Enemy clock, whose spring and damper follow its scale.
    [Fact]
    public void AWheelsSuspensionFollowsItsClock () {
        GameRun.Start (() => PlayerPrefs.SetInt ("FirstPlayGame", 1));
        var wheel = new GameObject ("Wheel").AddComponent<WheelCollider> ();
        wheel.suspensionSpring = new JointSpring { spring = 100f, damper = 10f, targetPosition = 0.5f };
        wheel.gameObject.AddComponent<Timeline> ().globalClockKey = "Enemy";
        Timekeeper.instance.Clock ("Enemy").localTimeScale = 0.5f;
        // One engine step lets the Timeline apply the new scale.
        Engine.Step ();
        var s = wheel.suspensionSpring;
        // The spring and damper are scaled by the clock's 0.5 (100 to 50, 10 to 5), while
        // targetPosition stays 0.5.
        Assert.Equal ((50f, 5f, 0.5f), (s.spring, s.damper, s.targetPosition));
    }

    [Fact]
    public void HitTakesALifeAndItsHeartWithProtectionThenDeathOffersContinue () {
        Play ();
        GameRun.Do ("wait 1.5", "drag 2 -4.25");
        // Play starts with one life, shown as the first of the three hearts.
        Assert.Equal (new[] { true, false, false }, Hearts);
        // By 15 s the shooter has hit the plane at x = 2: no lives, no hearts, a hit shake, and
        // the shield on for up to 3 s. Then come the explosion, the continue offer, and the defeat
        // panel once the offer has run out.
        GameRun.Do ("wait 13.5");
        Assert.Equal (0, Ph.Live);
        Assert.Equal (new[] { false, false, false }, Hearts);
        Assert.Contains ("Camera shake: ShakeHit", GameRun.Output);
        Assert.True (Ps.shieldObj.activeSelf);
        GameRun.Do ("wait 3");
        Assert.False (Ps.shieldObj.activeSelf);
        GameRun.Do ("wait 1");
        Assert.Contains ("play Explode01", GameRun.Output);
        GameRun.Do ("wait 4");
        Assert.True (Shown ("UIContinueReborn"));
        GameRun.Do ("wait 7");
        Assert.True (Shown ("UIResult/PanelDefeat"));
    }

    [Fact]
    public void PauseStopsTimeAndSettingsWork () {
        Play ();
        GameRun.Do ("wait 2", "click UIInGame/uiTop/btnPause");
        var at = Enemy.transform.position;
        GameRun.Do ("wait 1");
        Assert.True (Shown ("UIPause"));
        // Pause sets the global time and both clocks to 0, and the enemy does not move.
        Assert.Equal (new[] { 0f, 0f, 0f }, new[] { Time.timeScale, Clock ("Enemy"), Clock ("Player") });
        Assert.Equal (at, Enemy.transform.position);
        // Touch control is saved as 1 and switches movement to Relative.
        GameRun.Do ("click UIPause/btnControlTouch");
        Assert.Equal (1, Saved ("ControlTypeTouch"));
        Assert.Equal (ZenveZa.SgkPlayerController.MoveMode.Relative, Player.Move.moveMode);
        GameRun.Do ("click UIPause/btnCountinue", "wait 1");
        Assert.False (GameRun.Find ("UIRoot/UIPause").activeSelf);
        Assert.Equal (1f, Time.timeScale);
        // Escape toggles pause both ways, and an application pause then stops time again.
        GameRun.Do ("key Escape", "wait 1");
        Assert.Equal (0f, Time.timeScale);
        GameRun.Do ("key Escape", "wait 1");
        Assert.Equal (1f, Time.timeScale);
        Engine.SetApplicationPause (true);
        Assert.Equal (0f, Time.timeScale);
        GameRun.Do ("click UIPause/btnHome", "wait 3");
        Assert.True (Shown ("UiHome"));
    }

    [Fact]
    public void ReplayFromPauseReloadsTheLevel () {
        Play ();
        // Replay reloads Level3 with time back at 1 and opens the item-buying panel.
        GameRun.Do ("wait 3", "click UIInGame/uiTop/btnPause", "click UIPause/btnReplay", "wait 6");
        Assert.Equal ("Level3", SceneManager.GetActiveScene ().name);
        Assert.Equal (1f, Time.timeScale);
        Assert.True (Shown ("UIBuyItem"));
    }

    [Fact]
    public void ContinueWithGemsRevivesThePlane () {
        Play ();
        // With no input, the plane dies by 20 s and time stops on the continue offer.
        GameRun.Do ("wait 20");
        Assert.Equal ("1000", Text ("UIContinueReborn/txtGemReborn"));
        Assert.Equal (0f, Time.timeScale);
        // The continue costs the 1000 shown, so 3000 becomes 2000. The plane comes back active
        // with 0 lives, and time resumes.
        GameRun.Do ("click UIContinueReborn/btnAddLive500Gem", "wait 1");
        Assert.Equal (2000, Saved ("currentGems"));
        Assert.True (Ps.gameObject.activeSelf);
        Assert.Equal (0, Ph.Live);
        Assert.Equal (1f, Time.timeScale);
        Assert.True (Shown ("UIInGame"));
        Assert.NotEmpty (Live ("PlayerBullet"));
    }

    [Fact]
    public void ContinueOfferRulesByModeGemsAndSecondDeath () {
        // Campaign mode with a level rating raises the cost to 1500, above the 1200 gems, so the
        // gem button is disabled and only the ad continue is usable.
        Play ("DataPlayer_0_ControlModeCompain=1 DataLevel_2_ratingStar2=1 DataPlayer_0_currentGems=1200");
        GameRun.Do ("wait 20");
        Assert.Equal ("1500", Text ("UIContinueReborn/txtGemReborn"));
        Assert.False (GameRun.Find ("UIContinueReborn/btnAddLive500Gem").GetComponent<Button> ().interactable);
        GameRun.Do ("click UIContinueReborn/btnAddLiveFreeAds", "wait 1");
        Assert.Equal (1200, Saved ("currentGems"));
        Assert.True (Ps.gameObject.activeSelf);
        // A second death brings no offer and goes straight to defeat; the saved gems are 1200 plus
        // the gems the result panel reports.
        GameRun.Do ("drag 2 -4.25", "wait 12");
        Assert.False (GameRun.Find ("UIRoot/UIContinueReborn").activeSelf);
        Assert.True (Shown ("UIResult/PanelDefeat"));
        Assert.Equal (1200 + int.Parse (Text ("UIResult/PanelDefeat/txtRsGem")), Saved ("currentGems"));
    }

    [Fact]
    public void EscapeOnTheOfferGivesTheLossAndUpgradeOpensUpgrades () {
        Play ();
        // Escape on the offer takes the loss.
        GameRun.Do ("wait 20", "key Escape", "wait 3");
        Assert.True (Shown ("UIResult/PanelDefeat"));
        Assert.Contains ("play EndGameVicDefeat", GameRun.Output);
        // The upgrade button loads Menu with UpgradeSystem present.
        GameRun.Do ("click UIResult/btnGoToUpgrade", "wait 6");
        Assert.Equal ("Menu", SceneManager.GetActiveScene ().name);
        Assert.NotNull (Engine.FindPath ("UpgradeSystem"));
    }

    [Fact]
    public void MaxPowerBarStartsShownAndEmptyAndHomeFromPauseDuringMaxPowerLetsItGo () {
        // The max power bar is shown empty at the start and has begun to fill by 7 s. Going home
        // from pause after that must log no "Error:" line.
        Play ("ControlMaxPowerUp=1");
        var bar = GameRun.Find ("TimerBarMaxPowerUp").GetComponent<Image> ();
        Assert.True (bar.gameObject.activeSelf);
        Assert.Equal (0f, bar.fillAmount);
        GameRun.Do ("wait 7");
        Assert.True (bar.fillAmount > 0);
        GameRun.Do ("click UIInGame/uiTop/btnPause", "click UIPause/btnHome", "wait 8");
        Assert.True (Shown ("UiHome"));
        Assert.DoesNotContain ("Error:", GameRun.Output);
    }

    [Fact]
    public void FirstPlayRunsTheDemoThenTheMenu () {
        GameRun.Start (() => ZenveZa.LevelManager.OnGameStateChange = null); // left by an earlier level in this process
        // With no FirstPlayGame key, the game plays LevelDemo without the in-game UI, and an
        // application pause does not stop its time.
        GameRun.Do ("wait 5");
        Assert.Equal ("LevelDemo", SceneManager.GetActiveScene ().name);
        Assert.False (GameRun.Find ("UIRoot/UIInGame").activeSelf);
        Engine.SetApplicationPause (true);
        Assert.NotEqual (0f, Time.timeScale);
        // After the demo, the first-play panel is shown, FirstPlayGame reads 1 and the saved plane
        // is 0; Continue then leads home with the plane named "STRIKER".
        GameRun.Do ("wait 18");
        Assert.True (Shown ("SumaryEventManager/PanelFirstPlay"));
        Assert.Equal (1, PlayerPrefs.GetInt ("FirstPlayGame"));
        Assert.Equal (0, Saved ("currentPlane"));
        GameRun.Do ("click SumaryEventManager/PanelFirstPlay/btnContinue", "wait 5");
        Assert.Equal ("STRIKER", Text ("UiHome/namePlane"));
    }
}
