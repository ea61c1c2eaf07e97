/*
 * Drives the whole program through Program.Start and Program.Run, using the same typed commands a
 * user would give, then reads the resulting object tree, the prefs file and the captured console
 * output. Program.Start wipes every object through Engine.Boot. The prefs file and
 * Menu.selectedLevel outlive a boot, so the constructor resets both. Time advances only through
 * click, tap and wait, in frames of 0.05 s, so every wait below is a frame count. Printed counts
 * console lines by prefix to check sounds, logs, ads and opened URLs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one shared state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as a user does, from empty prefs in a file of its own, types the
/// start's commands and checks what a user would see.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own writer and its own
    /// prefs file.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Engine.PrefsFile = Path.GetTempFileName();
        // A static field that a loaded scene does not reset; clearing it keeps one test's chosen
        // level out of the next.
        Menu.selectedLevel = 0;
        Console.SetOut(output);
    }

    /// <summary>
    /// Only the prefs file is removed; Console stays pointed at this writer until the next test
    /// sets its own.
    /// </summary>
    public void Dispose() => File.Delete(Engine.PrefsFile);

    static void Run(params string[] lines) { foreach (var line in lines) Program.Run(line); }
    /// <summary>
    /// Unlike Program.Run, Get takes the first object with the name whether it is active or not,
    /// and throws if there is none; Exists checks without throwing.
    /// </summary>
    static GameObject Get(string name) => Engine.Objects.First(o => o.name == name);
    static T Of<T>(string name) => Get(name).GetComponent<T>();
    static string Text(string name) => Of<Text>(name).text;
    static bool Shown(string name) => Get(name).activeInHierarchy;
    static bool Exists(string name) => Engine.Objects.Any(o => o.name == name);
    /// <summary>
    /// Lines are split on \n alone, so on Windows each line keeps a trailing \r, which a prefix
    /// check ignores.
    /// </summary>
    int Printed(string start) => output.ToString().Split('\n').Count(line => line.StartsWith(start));

    [Fact]
    public void LevelSelectorOpensAndCloses()
    {
        Program.Start();
        Run("click Levels");
        Assert.True(Shown("LevelSelector"));
        Assert.False(Shown("MainMenu"));
        Run("click Back");
        Assert.False(Shown("LevelSelector"));
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void LevelButtonsAreNumberedAndLockedAboveTheSavedLevel()
    {
        // With level 2 saved, the asserts expect Level3 to be the highest unlocked button, that
        // is, the saved value plus one.
        PlayerPrefs.SetInt("level", 2);
        Program.Start();
        // Labels come in creation order, which follows the loop that builds the level buttons, so
        // the expected sequence is 1 to 30.
        var labels = Engine.Objects.Where(o => o.name == "Label").Select(o => o.GetComponent<Text>().text);
        Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString()), labels);
        Assert.Equal("unlock", Of<Image>("Level3").sprite.name);
        Assert.True(Of<Button>("Level3").interactable);
        Assert.Equal("lock", Of<Image>("Level4").sprite.name);
        Assert.False(Of<Button>("Level4").interactable);
    }

    [Fact]
    public void LevelButtonAndPlayLoadTheChosenLevel()
    {
        PlayerPrefs.SetInt("level", 2);
        Program.Start();
        Run("click Levels", "click Level3");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Exists("Level3"));
        // Going back through Menu and then Play is expected to reopen Level3, so the chosen level
        // survives both scene loads.
        Assert.Equal("LEVEL3/30", Text("Level"));
        Run("click Menu", "click Play");
        Assert.Equal("LEVEL3/30", Text("Level"));
    }

    [Fact]
    public void RateOpensTheStore()
    {
        Program.Start();
        Run("click Rate");
        Assert.Equal(1, Printed("open URL: https://play.google.com/store/apps/"));
    }

    [Fact]
    public void SoundToggleFlipsTheSettingVolumeAndSprite()
    {
        Program.Start();
        Run("click Sound");
        // The prefs key is spelled aduio; it holds 1 while sound is off and 0 while it is on.
        Assert.Equal(1, PlayerPrefs.GetInt("aduio"));
        Assert.Equal(0, Audio.instance.source.volume);
        Assert.Equal("sound-off", Of<Image>("Sound").sprite.name);
        Run("click Play");
        Assert.Equal("sound-off", Of<Image>("Sound").sprite.name);
        Run("click Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("aduio"));
        Assert.Equal(1, Audio.instance.source.volume);
        Assert.Equal("sound-on", Of<Image>("Sound").sprite.name);
    }

    [Fact]
    public void OneLoopedMusicSurvivesSceneLoads()
    {
        Program.Start();
        var music = Audio.instance;
        Run("click Play", "click Menu");
        // The menu builder makes a new Audio object on every load of scene 0, so one Audio object
        // and a single menu-music line mean the second one is dropped and the music is not
        // restarted.
        Assert.Same(music, Audio.instance);
        Assert.Single(Engine.Objects, o => o.name == "Audio");
        Assert.True(music.source.loop);
        Assert.Equal(1, Printed("sound: menu-music"));
    }

    [Fact]
    public void GameShowsTheLevelCountsDownAndCountsEnemies()
    {
        Program.Start();
        // Click Play's frame plus 70 waiting frames take the score from 100 down to the expected
        // 97.
        Run("click Play", "wait 3.5");
        Assert.Equal("LEVEL1/30", Text("Level"));
        Assert.Equal("SCORE:97", Text("Score"));
        Assert.Equal(2, GameManager.instance.totalEnemy);
    }

    [Fact]
    public void KillsBankTheScoreLeftUnlockAndStopTheCountdown()
    {
        Program.Start();
        // The kill at about 1.5 s banks the 99 still showing, and the level stays locked while
        // Zombie2 lives.
        Run("click Play", "wait 1.5", "hit RopeBall Zombie1");
        Assert.False(Of<Rigidbody2D>("Zombie1Head").isKinematic);
        Assert.False(Of<Rigidbody2D>("Zombie1Body").isKinematic);
        Assert.Equal(99, PlayerPrefs.GetInt("totalscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("level"));
        // The last kill stops the countdown, so waiting past zero cannot also lose.
        Run("wait 2", "hit Ball Zombie2", "wait 100");
        // The second kill at about 3.5 s banks 97 more, and clearing level 1 saves 1. The shown
        // score stays at 97 through 100 more seconds.
        Assert.Equal(99 + 97, PlayerPrefs.GetInt("totalscore"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Equal("SCORE:97", Text("Score"));
        Assert.Equal("YOU WIN", Text("Result"));
    }

    [Fact]
    public void WinShowsTheAdPanelScoresAndSoundButNoNextOnLevel30()
    {
        PlayerPrefs.SetInt("level", 29);
        PlayerPrefs.SetInt("totalscore", 50);
        Program.Start();
        // Both kills come before any waiting, so each banks the full 100: 50 + 100 + 100 gives the
        // expected 250. The panel is hidden after 38 frames and shown 4 frames later.
        Run("click Levels", "click Level30", "hit RopeBall Zombie1", "hit Ball Zombie2", "wait 1.9");
        Assert.False(Shown("CompletePanel"));
        Run("wait 0.2");
        Assert.True(Shown("CompletePanel"));
        Assert.Equal(1, Printed("ad: interstitial at Default"));
        Assert.Equal(1, Printed("sound: level-up"));
        Assert.Equal("100", Text("LevelScore"));
        Assert.Equal("250", Text("TotalScore"));
        // Level30 is the last level, so no Next button is shown.
        Assert.False(Shown("Next"));
    }

    [Fact]
    public void LossAtZeroFreezesPlay()
    {
        Program.Start();
        // 100.5 s is 2010 frames, enough to run the score down to 0. The five seconds that follow
        // change neither the score nor the rope angle, which shows play is frozen.
        Run("click Play", "wait 100.5");
        Assert.Equal("SCORE:0", Text("Score"));
        Assert.Equal("YOU LOSE", Text("Result"));
        Assert.True(Shown("CompletePanel"));
        Assert.False(Shown("Next"));
        float rope = Get("Rope").transform.eulerAngles.z;
        Run("wait 5");
        Assert.Equal("SCORE:0", Text("Score"));
        Assert.Equal(rope, Get("Rope").transform.eulerAngles.z);
    }

    [Fact]
    public void RetryNextAndMenuGoOnPlaying()
    {
        Program.Start();
        // After a win at time 0, Next loads level 2, and SCORE:99 after 1.5 s shows that the
        // countdown restarts from 100.
        Run("click Play", "hit RopeBall Zombie1", "hit Ball Zombie2", "wait 2.5", "click Next", "wait 1.5");
        Assert.Equal("LEVEL2/30", Text("Level"));
        Assert.Equal("SCORE:99", Text("Score"));
        // After a loss, Retry replays the same level with a fresh countdown.
        Run("wait 99.5", "click Retry", "wait 1.5");
        Assert.Equal("LEVEL2/30", Text("Level"));
        Assert.Equal("SCORE:99", Text("Score"));
        Run("wait 99.5", "click Menu");
        Assert.Equal(0, Application.loadedLevel);
        Run("click Play", "wait 3.5");
        Assert.Equal("SCORE:97", Text("Score"));
    }

    [Fact]
    public void TappedPiecesAct()
    {
        Program.Start();
        Run("click Play", "wait 0.5");
        // The rope swings on its own, so after 0.5 s its angle lies strictly between 0 and 70
        // degrees.
        Assert.InRange(Get("Rope").transform.eulerAngles.z, 1, 69);
        // Tapping the rope drops its ball, which gets gravity 1, and the swing then stops.
        Run("tap Rope", "wait 3");
        Assert.Equal(1, Of<Rigidbody2D>("RopeBall").gravityScale);
        float rope = Get("Rope").transform.eulerAngles.z;
        Run("wait 1");
        Assert.Equal(rope, Get("Rope").transform.eulerAngles.z);

        Run("tap Bow");
        Assert.True(Of<PassiveItem>("Arrow").enabled);
        Assert.True(Of<BoxCollider2D>("Arrow").enabled);
        // A tap on one robe or bow leaves the others ready.
        Run("tap Rope2", "tap Bow2");
        Assert.Equal(1, Of<Rigidbody2D>("RopeBall2").gravityScale);
        Assert.True(Of<PassiveItem>("Arrow2").enabled);

        Run("tap Pendulum");
        Assert.False(Shown("Pendulum"));
        Assert.False(Of<HingeJoint2D>("Pendulum").enabled);
        Assert.False(Of<Rigidbody2D>("Pendulum").isKinematic);
        Assert.False(Of<SpringJoint2D>("Spring").enabled);
        Assert.False(Of<HingeJoint2D>("Spring").enabled);

        Run("tap RightWheel", "tap LeftWheel", "tap SpecialWheel");
        Assert.Equal(12.25, Of<Rigidbody2D>("RightWheel").velocity.x, 3);
        Assert.Equal(-3.2, Of<Rigidbody2D>("LeftWheel").velocity.x, 3);
        Assert.Equal(4.7, Of<Rigidbody2D>("SpecialWheel").velocity.x, 3);

        Run("tap LeftSwitch", "tap RightSwitch", "wait 1.5");
        Assert.False(Shown("LeftSwitch"));
        Assert.False(Shown("RightSwitch"));
        // eulerAngles wraps into 0 to 360, so a board turned to -34.25 degrees reads 325.75, and
        // 280 also stands for -80.
        Assert.Equal(280, Get("LeftBoard").transform.eulerAngles.z, 3);
        Assert.Equal(360 - 34.25, Get("RightBoard").transform.eulerAngles.z, 3);

        Run("hit Ball Ice", "wait 0.5");
        Assert.InRange(Get("Axe").transform.eulerAngles.z, 1, 44);
    }

    [Fact]
    public void CollisionPiecesAct()
    {
        Program.Start();
        Run("click Play");
        // The traps turn dynamic one after another, about a second apart: Trap1 at once, Trap2 by
        // 1 s, Trap3 by 2 s.
        Assert.False(Of<Rigidbody2D>("Trap1").isKinematic);
        Assert.True(Of<Rigidbody2D>("Trap2").isKinematic);
        Run("wait 1");
        Assert.False(Of<Rigidbody2D>("Trap2").isKinematic);
        Assert.True(Of<Rigidbody2D>("Trap3").isKinematic);
        Run("wait 1");
        Assert.False(Of<Rigidbody2D>("Trap3").isKinematic);

        Run("tap Bow", "wait 0.5");
        Assert.Equal(-2.5, Get("Arrow").transform.localPosition.x, 3);
        Run("hit Arrow Ice", "hit Arrow Ball", "hit Arrow Wall", "wait 1");
        // The arrow is still at local x -2.5 a second after its three hits, so a hit stops it. Ice
        // breaks with its sound, and every hit plays arrow-hit.
        Assert.Equal(-2.5, Get("Arrow").transform.localPosition.x, 3);
        Assert.False(Shown("Ice"));
        Assert.Equal(1, Printed("sound: ice-crash"));
        Assert.Equal(3, Printed("sound: arrow-hit"));
        Assert.Equal(-10, Of<Rigidbody2D>("Ball").velocity.x, 3);

        Run("hit Ball Ice2", "wait 0.9");
        Assert.False(Shown("Ice2"));
        Assert.Equal(RigidbodyConstraints2D.None, Of<Rigidbody2D>("Bridge").constraints);
        Run("wait 0.2");
        // The bridge is expected to freeze between 0.9 s and 1.1 s after Ice2 breaks;
        // FreezePosition | FreezeRotation is 3 | 4 = 7.
        Assert.Equal(RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation, Of<Rigidbody2D>("Bridge").constraints);

        Run("hit Ball PushBat");
        Assert.False(Of<Rigidbody2D>("PushBat").isKinematic);
        Assert.Equal(20, Of<Rigidbody2D>("PushBat").velocity.y, 3);
        Run("wait 0.15");
        // The push bat is thrown up at speed 20 and removed within 0.15 s, that is, three frames.
        Assert.False(Exists("PushBat"));

        var ball = Of<Rigidbody2D>("Ball");
        ball.velocity = new Vector2(0, 50);
        Run("hit Ball PushBack");
        // From a velocity of (0, 50), PushBack gives (-2, 51) and PushBat1 then gives (8, 55.5), a
        // change of (+10, +4.5).
        Assert.Equal(-2, ball.velocity.x, 3);
        Assert.Equal(51, ball.velocity.y, 3);
        Run("hit Ball PushBat1");
        Assert.Equal(8, ball.velocity.x, 3);
        Assert.Equal(55.5, ball.velocity.y, 3);
        Run("hit Ball PushBat2");
        Assert.Equal(7, Of<Rigidbody2D>("PushBall").velocity.y, 3);

        Run("hit Ball RotateIce");
        // Freed lids leave their parent: Lid1 at 30 degrees flies right and Lid5 at 270 degrees
        // flies left.
        Assert.Null(Get("Lid1").transform.parent);
        Assert.InRange(Of<Rigidbody2D>("Lid1").velocity.x, 10, 14);
        Assert.InRange(Of<Rigidbody2D>("Lid5").velocity.x, -14, -10);

        Run("hit Box Wall", "hit Bat Wall");
        Assert.False(Of<HingeJoint2D>("Box").useMotor);
        Assert.False(Shown("Wall"));

        Run("hit SpecialBall Zombie1", "hit AxeBlade Zombie2");
        Assert.False(Of<Rigidbody2D>("Zombie1Head").isKinematic);
        Assert.False(Of<Rigidbody2D>("Zombie2Head").isKinematic);
        Assert.Equal("axe-blood", Of<SpriteRenderer>("AxeBlade").sprite.name);

        Assert.Equal(Get("Car").transform.position, Get("CarWheel1").transform.position);
        Assert.Equal(1.85f, Get("CarWheel2").transform.localPosition.x);
    }

    [Fact]
    public void BallContactRules()
    {
        Program.Start();
        // An enemy hit twice by a ball dies, banks and is voiced once.
        Run("click Play", "hit Ball Zombie1", "hit Ball Zombie1");
        Assert.Equal(1, GameManager.instance.totalEnemy);
        Assert.Equal(100, PlayerPrefs.GetInt("totalscore"));
        // The prefix matches both zombie-dead clips, so the count of 1 means only one death sound
        // played.
        Assert.Equal(1, Printed("sound: zombie-dead"));
        // The pushbat2 kick comes once.
        Run("hit Ball PushBat2", "hit Ball PushBat2");
        Assert.Equal(7, Of<Rigidbody2D>("PushBall").velocity.y, 3);
        // A ball arriving from the right leaves the push bat alone.
        Get("Ball").transform.position = Get("PushBat").transform.position + new Vector3(1, 0, 0);
        Run("hit Ball PushBat", "wait 0.5");
        Assert.True(Of<Rigidbody2D>("PushBat").isKinematic);
        // Lids at 0 and 180 degrees are freed but not thrown.
        Run("hit Ball RotateIce");
        foreach (var lid in new[] { "Lid3", "Lid6" })
        {
            Assert.Null(Get(lid).transform.parent);
            Assert.Equal(Vector2.zero, Of<Rigidbody2D>(lid).velocity);
        }
    }

    [Fact]
    public void UnlockOnlyWhenClearingTheHighestUnlockedLevel()
    {
        PlayerPrefs.SetInt("level", 3);
        Program.Start();
        Run("click Play", "hit Ball Zombie1", "hit Ball Zombie2");
        // With level 3 saved, clearing level 1 leaves the saved value at 3.
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void MenuMissingPanelsAndLockedLevels()
    {
        Program.Start();
        var menu = Of<Menu>("Menu");
        menu.levelSelector = null;
        // A missing selector only logs, and the main menu stays shown.
        Run("click Levels");
        Assert.Equal(1, Printed("log: Level Selector Object Is Null"));
        Assert.True(Shown("MainMenu"));

        menu.levelSelector = Get("LevelSelector");
        Run("click Levels", "click Level2");
        // With empty prefs Level2 is locked, so its click changes nothing and scene 0 stays
        // loaded.
        Assert.Equal(0, Application.loadedLevel);

        menu.mainMenu = null;
        // With mainMenu missing, Back only logs and the selector stays open.
        Run("click Back");
        Assert.Equal(1, Printed("log: Main Menu Object Is Null"));
        Assert.True(Shown("LevelSelector"));
    }
}
