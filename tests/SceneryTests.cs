/*
 * Drives the running game through GameRun and checks numbers on moving and fitted scenery. GameRun
 * starts the game from a seeded save, performs scripted clicks, taps and waits, and finds scene
 * objects. The helpers stack: Level calls LevelSelect, which calls GameRun.Start with a
 * save-writing action and then clicks into the mission screen. Tests read live values such as
 * texture offsets, scrollbar values and transforms before and after a timed wait and compare the
 * change. The one theory changes Screen.height and restores 1920 in finally, so later tests start
 * from the same screen.
 */
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene components that move, scroll or fit things: backgrounds, clouds, movers, cameras, credits.
public class SceneryTests {

    /// <summary>
    /// FirstPlayGame set to 1 before startup makes the run a returning player, so it lands on the
    /// home menu instead of the first-run path.
    /// </summary>
    static void Menu () { GameRun.Start (() => PlayerPrefs.SetInt ("FirstPlayGame", 1)); }

    // A returning player with plane 0 and these levels saved opens level select.
    static void LevelSelect (params DataLevel[] levels) {
        GameRun.Start (() => {
            PlayerPrefs.SetInt ("FirstPlayGame", 1);
            PlayerPrefs.SetInt ("Update2.0.4.1", 1);
            PlayerPrefsMapper.Save (new DataReleasePlane { unlockPlane = true });
            foreach (var l in levels) PlayerPrefsMapper.Save (l);
        });
        GameRun.Do ("click UiHome/BoxButton/btnMission", "wait 3");
    }

    // The level open, from level select.
    static void Level (string name) {
        // The level number comes from the sixth character of the name: for "Level4", name[5] is
        // '4', and '4' - '1' gives Number 3, so saved levels are zero-based. The name must have a
        // single digit at index 5.
        LevelSelect (new DataLevel { Number = name[5] - '1', unlock = true });
        GameRun.Do ("click SelectLevel/" + name, "wait 6");
    }

    // How far a renderer's texture offset moves in the given seconds.
    static float Scrolled (string name, float seconds) {
        var m = GameRun.Find (name).GetComponent<Renderer> ().sharedMaterial;
        float y = m.GetTextureOffset ("_MainTex").y;
        GameRun.Do ("wait " + seconds);
        // Mathf.Repeat wraps the change into [0, 1), so an offset that passed 1 during the wait
        // still reads as forward motion: from 0.9 to 0.05 gives Repeat(-0.85, 1) = 0.15. Motion of
        // a whole unit or more in one wait would read short.
        return Mathf.Repeat (m.GetTextureOffset ("_MainTex").y - y, 1f);
    }

    [Fact]
    public void LevelBackgroundScrollsAndCloudsRushUntilTheFightThenEaseBack () {
        Level ("Level1");
        // Before the fight the background moves 0.05 and the clouds 0.65 texture units per second.
        Assert.Equal (0.05f, Scrolled ("Background", 1), 3);
        Assert.Equal (0.65f, Scrolled ("Clouds", 1), 3);
        float decorated = 0;
        // The listener records when eventDecorate fires, so it can be measured from the tap that
        // starts the fight.
        GameRun.Find ("Clouds").GetComponent<Cloud> ().eventDecorate.AddListener (() => decorated = Time.time);
        GameRun.Do ("tap");
        float fight = Time.time;
        // Dividing by 0.4 turns the short sample into a rate: for 0.4 seconds after the tap the
        // clouds keep their 0.65 per second.
        Assert.Equal (0.65f, Scrolled ("Clouds", 0.4f) / 0.4f, 2);
        // During the next second they ease down, so the distance lands between the fast and slow
        // rates.
        Assert.InRange (Scrolled ("Clouds", 1), 0.2f, 0.6f);
        GameRun.Do ("wait 1");
        // After a further wait the clouds settle at 0.1 per second, while the background keeps its
        // 0.05 throughout.
        Assert.Equal (0.1f, Scrolled ("Clouds", 1), 3);
        Assert.Equal (0.05f, Scrolled ("Background", 1), 3);
        // eventDecorate fires about one second after the tap.
        Assert.InRange (decorated - fight, 0.9f, 1.1f);
    }

    [Fact]
    public void CreditsScrollDownFromTopAndHoldWhileTouched () {
        Menu ();
        GameRun.Do ("click BoxButton/ButtonSettings", "click Panel/btnCreate", "wait 1");
        var bar = GameRun.Find ("UiSettings/PanelCredit/Scrollbar").GetComponent<Scrollbar> ();
        float v = bar.value;
        // One second after opening, the credits have moved only slightly down from the top, so the
        // value sits between 0.93 and 0.98.
        Assert.InRange (v, 0.93f, 0.98f);
        GameRun.Do ("drag 0 0", "wait 1");
        float held = bar.value;
        // While the pointer is held at 0,0 the value drops by less than 0.01, so scrolling stops
        // under the touch.
        Assert.InRange (held, v - 0.01f, v);
        GameRun.Do ("release", "wait 2");
        // After release it moves down about 0.15 over two seconds, around 0.075 per second.
        Assert.InRange (bar.value, held - 0.16f, held - 0.14f);
    }

    // Screen sizes: 16:9 (default), 18:9, 20:9 (taller than 19.5:9).
    [Theory]
    [InlineData (1920, 1f, 0f, 3f)]
    [InlineData (2160, 0f, 0f, 4f)]
    [InlineData (2400, 0f, -80f, 4f)]
    public void CanvasAndCamerasFitTheScreenRatio (int height, float match, float top, float planeY) {
        // The height is set before Menu so the scaler and cameras are fitted at startup. With the
        // matching width, 1920 is 16:9 and 2400 is 20:9.
        Screen.height = height;
        try {
            Menu ();
            // Taller screens match the canvas to width (0) instead of height and raise the plane
            // camera from y 3 to 4. Only the 20:9 case lowers the root's top edge by 80.
            Assert.Equal (match, GameRun.Find ("Canvas").GetComponent<CanvasScaler> ().matchWidthOrHeight);
            Assert.Equal (top, ((RectTransform)GameRun.Find ("Canvas/Root").transform).offsetMax.y);
            Assert.Equal (planeY, GameRun.Find ("CameraPlane").transform.position.y);
        } finally {
            Screen.height = 1920;
        }
    }

    // Levels 1 to 3 have stars, so the map scrolls to Level4: 1200 / 3324 - 0.1 of the way up.
    [Fact]
    public void LevelSelectBackgroundScrollsForTheModeAndTheMapAndItsCameraScrollToTheOpenLevel () {
        // Three levels each with a star are saved, so level select opens in normal mode with
        // BGHard hidden.
        LevelSelect (new DataLevel { Number = 0, unlock = true, ratingStar = 1 }, new DataLevel { Number = 1, unlock = true, ratingStar = 1 },
            new DataLevel { Number = 2, unlock = true, ratingStar = 1 });
        Assert.False (GameRun.Find ("SelectLevel/BGHard").activeSelf);
        var bg = GameRun.Find ("SelectLevel/BGNormal").GetComponent<Image> ().material;
        float y = bg.GetTextureOffset ("_MainTex").y;
        GameRun.Do ("wait 1");
        // The normal background scrolls 0.05 in one second. The difference is not wrapped, so the
        // offset must not cross 1 during the wait.
        Assert.Equal (0.05f, bg.GetTextureOffset ("_MainTex").y - y, 3);
        // 1200 / 3324 is about 0.3610; minus 0.1 gives about 0.2610 as the expected scrollbar
        // value.
        float scrolled = 1200f / 3324 - 0.1f;
        Assert.Equal (scrolled, GameRun.Find ("SelectLevel/EnvScrollMap/Scrollbar").GetComponent<Scrollbar> ().value, 4);
        // The map camera follows the scrollbar at 20 units of y per unit of value, about 5.22
        // here.
        Assert.Equal (20 * scrolled, GameRun.Find ("MapCamera").transform.position.y, 3);
    }

    [Fact]
    public void PathPoolIsFilledFromItsPathsAndOnThemSnakeTailsTrailAndTheTurretAimsSpinsAndBlinks () {
        Level ("Level4");
        // 15 of each path of PathData wait in the pool, despawned; the enemies take theirs from them.
        var pool = GameRun.Find ("PathPool").GetComponent<PathologicalGames.SpawnPool> ();
        // GetComponentsInChildren skips inactive objects by default, so the PathManager count
        // gives the paths in use. It is 0 before the tap and 2 after 2.5 seconds, while the pool
        // still has 30 children.
        Assert.Equal ((30, 0), (pool.transform.childCount, pool.GetComponentsInChildren<SWS.PathManager> ().Length));
        GameRun.Do ("tap", "wait 2.5");
        Assert.Equal ((30, 2), (pool.transform.childCount, pool.GetComponentsInChildren<SWS.PathManager> ().Length));
        var tail = GameRun.Find ("TurnSnake/Tail1").transform;
        var head = tail.GetComponent<TailMovment> ().tailTargetObj;
        // The tail trails its target as a sibling: 0.4 to 1.2 units away and higher on y.
        Assert.Same (head.parent, tail.parent);
        Assert.InRange (Vector3.Distance (tail.position, head.position), 0.4f, 1.2f);
        Assert.True (tail.position.y > head.position.y);
        var gun = GameRun.Find ("EnemyTurret002/Gun").transform;
        var d = ZenveZa.QuickAccess.Player.transform.position - gun.position;
        // The gun faces the player. Atan2 gives the direction from gun to player in degrees;
        // adding 90 and wrapping to 0–360 matches eulerAngles. With the player straight above,
        // Atan2 gives 90 and z is 180.
        Assert.Equal (Mathf.Repeat (Mathf.Atan2 (d.y, d.x) * Mathf.Rad2Deg + 90, 360), gun.eulerAngles.z, 2);
        var ring = GameRun.Find ("EnemyTurret002/Ring").transform;
        var spr = gun.parent.GetComponent<SpriteRenderer> ();
        float turn = ring.eulerAngles.z, alpha = spr.color.a;
        GameRun.Do ("wait 0.4");
        // The ring turns 36 degrees in 0.4 seconds, 90 per second, wrapped so a start near 360
        // still compares.
        Assert.Equal (Mathf.Repeat (turn + 36, 360), ring.eulerAngles.z, 0);
        Assert.NotEqual (alpha, spr.color.a);
        // Escape pauses: timeScale is 0, and the tail keeps its exact position over half a second.
        GameRun.Do ("key Escape", "wait 0.5");
        var at = tail.position;
        GameRun.Do ("wait 0.5");
        Assert.Equal (0f, Time.timeScale);
        Assert.Equal (at, tail.position);
        GameRun.Do ("key Escape");
        // After the second Escape the game resumes, and RunUntil waits, with a limit of 10, for
        // the gun and the head both to go inactive.
        Assert.True (Engine.RunUntil (() => !gun.gameObject.activeInHierarchy && !head.gameObject.activeInHierarchy, 10));
        // Once the head is gone, the tail is reparented onto it.
        Assert.Same (head, tail.parent);
        alpha = spr.color.a;
        GameRun.Do ("wait 0.1");
        // The blinking has stopped: the alpha is unchanged after 0.1 seconds.
        Assert.Equal (alpha, spr.color.a);
    }
}
