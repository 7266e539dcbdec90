using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, played through example/'s scene builder and action step.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs per test: output goes to this test's
    /// writer, and counters stored by earlier tests are cleared.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
    }

    // Loads the scene afresh, runs the actions and returns what they printed.
    string Play(string scene, params string[] actions)
    {
        // Then clears the buffer, so the first state line printed by Open is dropped.
        Game.Open(scene);
        return Then(actions);
    }

    string Then(params string[] actions)
    {
        output.GetStringBuilder().Clear();
        foreach (var a in actions)
        {
            Game.Step(a);
        }
        return output.ToString();
    }

    /// <summary>
    /// First throws when no object has the name, so a destroyed object fails the test here rather
    /// than reading as hidden; inactive objects are still found.
    /// </summary>
    static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);

    static bool Shown(string name) => Obj(name).activeSelf;

    /// <summary>
    /// Instantiate names copies with a (Clone) suffix, so this counts the live copies of a prefab.
    /// </summary>
    static int Count(string name) => Engine.objects.Count(o => o.name == name);

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuPlaysAndEscapeQuits()
    {
        // In the stub, Engine.quit is set only by Application.Quit.
        Play("MainMenu", "play");
        Assert.Equal("LevelMenu", Scene);
        Play("MainMenu", "key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void StoneFliesToTheClickAndBlasts()
    {
        var shown = Play("Level1", "stone", "click -6 3");
        Assert.Contains("sound: trans", shown);
        Assert.Contains("stones 2", shown);
        var ball = Obj("stoneBall(Clone)").transform;
        Assert.Equal(-4f, ball.position.y);
        // wait 0.5 is 25 frames of 0.02 s, so flown reaches 0.5 and Lerp's t reaches 1, leaving
        // the ball on the clicked point.
        Then("wait 0.5");
        Assert.Equal((-6f, 3f), (ball.position.x, ball.position.y));
        Assert.Equal(0, Count("blast(Clone)"));
        Then("click -3 3", "wait 0.2");
        // The blast lands where the ball did, at the first click.
        Assert.Equal(-6f, Obj("blast(Clone)").transform.position.x);
    }

    [Fact]
    public void FireBallFliesAndGoes()
    {
        Assert.Contains("fires 1", Play("Level1", "fire", "click 0 -6", "wait 0.5"));
        Assert.Equal(-6f, Obj("fireBall(Clone)").transform.position.y);
        Then("wait 0.2");
        Assert.Equal(0, Count("fireBall(Clone)"));
    }

    [Fact]
    public void FireBurnsTheCrate()
    {
        // At 15 frames the ball is still flying, so the burning sound comes only once the 0.5 s
        // flight ends.
        Play("Level1", "fire", "click 3 -2", "wait 0.3");
        Assert.DoesNotContain("sound: fire", output.ToString());
        Assert.Contains("sound: fire", Then("wait 0.2"));
        var sprite = Obj("crate").GetComponent<SpriteRenderer>();
        Assert.Equal((0f, 0f, 0f), (sprite.color.r, sprite.color.g, sprite.color.b));
        Assert.True(Shown("flame"));
        // The flame is still showing after 0.7 s; its sound stops and the crate goes within 1.5 s
        // more.
        Assert.Contains("sound stops: fire", Then("wait 1.5"));
        Assert.False(Shown("crate"));
    }

    [Fact]
    public void FireNeedsFireSelectedAndCharges()
    {
        // The stone lands on the crate without lighting it. Both fires go to the ground, so the
        // last crate click finds none left.
        var shown = Play("Level1", "stone", "click 3 -2", "fire", "click 0 -6", "click 0 -6", "click 3 -2", "wait 2.5");
        Assert.DoesNotContain("sound: fire", shown);
        Assert.True(Shown("crate"));
    }

    [Fact]
    public void HudShowsThrowsLeft()
    {
        Play("Level1", "fire", "click 0 -6");
        Assert.Equal(("3", "1"), (Obj("stone_num").GetComponent<Text>().text, Obj("fire_num").GetComponent<Text>().text));
    }

    [Fact]
    public void ThrowsStopAtTheLimitsAndMissOnEmptySpace()
    {
        // 0 0 lies between the rows, over no collider, so nothing is thrown and no throw is used.
        Play("Level1", "stone", "click 0 0");
        Assert.Equal(0, Count("stoneBall(Clone)"));
        // Four stone clicks against a limit of 3 and three fire clicks against 2 leave 3 and 2
        // balls.
        var shown = Then("click 0 -6", "click 0 -6", "click 0 -6", "click 0 -6", "fire", "click 0 -6", "click 0 -6", "click 0 -6");
        Assert.Equal((3, 2), (Count("stoneBall(Clone)"), Count("fireBall(Clone)")));
        Assert.Contains("stones 0 fires 0", shown);
    }

    [Fact]
    public void EnemyFallsOnce()
    {
        // The 1.3 s wait is there because the next test shows no hit sound early in the level. Two
        // stones on the same enemy still give one sound and one death.
        var shown = Play("Level1", "wait 1.3", "stone", "click -6 3", "wait 0.1", "click -6 3", "wait 1");
        Assert.Single(shown.Split("sound: hit").Skip(1));
        Assert.Equal(-6f, Obj("death(Clone)").transform.position.x);
        Assert.Equal(1, Count("death(Clone)"));
        Assert.False(Shown("enemy1"));
    }

    [Fact]
    public void NoHitSoundInTheFirstSecondsOfTheLevel()
    {
        Assert.DoesNotContain("sound: hit", Play("Level1", "stone", "click -6 3", "wait 1"));
        Assert.False(Shown("enemy1"));
    }

    [Fact]
    public void LevelWonWhenNoEnemyIsLeft()
    {
        // enemy1 is hit directly and enemy2 by the barrel's blast, yet the finish panel only shows
        // after the further wait and throw.
        Play("Level1", "stone", "click -6 3", "wait 0.7", "click -3 3", "wait 1.5");
        Assert.False(Shown("level_Finish"));
        Then("wait 1", "click 0 -6", "wait 1");
        Assert.True(Shown("level_Finish"));
        // A won level stores 1 under its scene name.
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(2, Count("stoneBall(Clone)"));
    }

    [Fact]
    public void OutOfThrowsFails()
    {
        // All five throws go to the ground. The fail panel is still hidden after 4.5 s and shows
        // within one more second.
        Play("Level1", "stone", "click 0 -6", "click 0 -6", "click 0 -6", "fire", "click 0 -6", "click 0 -6", "wait 4.5");
        Assert.False(Shown("level_fail"));
        Then("wait 1");
        Assert.True(Shown("level_fail"));
    }

    [Fact]
    public void NoFailPanelOverAWonLevel()
    {
        Play("Level1", "stone", "click -6 3", "wait 0.7", "click -3 3", "wait 0.62", "click 0 -6", "fire", "click 0 -6", "click 0 -6", "wait 7");
        Assert.True(Shown("level_Finish"));
        Assert.False(Shown("level_fail"));
    }

    [Fact]
    public void GoodManFallsAndTheLevelIsLost()
    {
        var shown = Play("Level1", "stone", "click 6 -2", "wait 0.7");
        Assert.Contains("sound: hit", shown);
        Assert.Equal(6f, Obj("death(Clone)").transform.position.x);
        Assert.False(Shown("goodman"));
        Then("click -6 3", "wait 0.7", "click -3 3", "wait 4");
        Assert.True(Shown("level_fail"));
        Assert.False(Shown("level_Finish"));
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        // Pause sets timeScale to 0, so each of the 100 frames has deltaTime 0. The ball keeps y
        // -4, the stub's clock for Invoke and delayed Destroy stands still, and no blast appears.
        Play("Level1", "stone", "click -6 3", "pause", "wait 2");
        Assert.True(Shown("pause_Menu"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(-4f, Obj("stoneBall(Clone)").transform.position.y);
        Assert.Equal(0, Count("blast(Clone)"));
        Then("resume", "wait 0.7");
        Assert.False(Shown("pause_Menu"));
        Assert.Equal(1, Count("blast(Clone)"));
    }

    [Fact]
    public void RestartLoadsAfreshWithAnAdvertEveryThirdTime()
    {
        // Two restarts bring no advert and the third does. The constructor cleared PlayerPrefs, so
        // the count starts from zero.
        Assert.DoesNotContain("advert", Play("Level1", "stone", "click 0 -6", "restart", "restart"));
        // The reload restores the stone thrown before restarting.
        Assert.Equal("3", Obj("stone_num").GetComponent<Text>().text);
        Assert.Contains("advert shown", Then("restart"));
    }

    [Fact]
    public void NextLevelWithAnAdvertEverySecondTime()
    {
        Assert.DoesNotContain("advert", Play("Level1", "next"));
        Assert.Equal("Level2", Scene);
        // The second Play reloads the scene, but PlayerPrefs survive it, so this is the second
        // next.
        Assert.Contains("advert shown", Play("Level1", "next"));
    }

    [Fact]
    public void LeavingTheLevel()
    {
        Assert.Contains("sound: button", Play("Level1", "home"));
        Assert.Equal("MainMenu", Scene);
        Assert.Contains("sound: button", Play("Level1", "levels"));
        Assert.Equal("LevelMenu", Scene);
        // Escape inside a level opens the level menu rather than quitting.
        Play("Level1", "key Escape");
        Assert.Equal("LevelMenu", Scene);
    }

    [Fact]
    public void DeleteResetsProgress()
    {
        Play("Level1", "restart");
        Assert.Equal(1, PlayerPrefs.GetInt("reset"));
        Then("key Delete");
        Assert.Equal(0, PlayerPrefs.GetInt("reset"));
    }

    [Fact]
    public void BombBlastReachesTheEnemyBeside()
    {
        // The barrel at -3 reaches enemy2 at -1.5 with its 4×4 blast box, but not enemy1 at -6.
        Play("Level1", "stone", "click -3 3", "wait 1");
        Assert.True(Obj("barrel").GetComponent<Bomb>().blastRad.enabled);
        Assert.False(Shown("enemy2"));
        Assert.True(Shown("enemy1"));
    }

    [Fact]
    public void CannonFiresItsBullet()
    {
        // By 0.65 s the stone has landed on the cannon; in the next 0.1 s, five frames, the bullet
        // moves 1 to the left.
        Play("Level1", "stone", "click 6 3", "wait 0.65");
        var bullet = Obj("bullet");
        var x = bullet.transform.position.x;
        Then("wait 0.1");
        Assert.True(bullet.activeSelf);
        Assert.Equal(x - 1, bullet.transform.position.x, 3);
        Assert.Contains("sound: bomb", Then("wait 0.5"));
        // The bullet explodes at x = 1, where the spikes stand, and the cannon is gone.
        Assert.Equal(1f, Obj("explosion(Clone)").transform.position.x);
        Assert.False(Shown("cannon"));
        // A second stone at 2 3 makes a second blast but no second explosion.
        Then("click 2 3", "wait 1");
        Assert.Equal(2, Count("blast(Clone)"));
        Assert.Equal(1, Count("explosion(Clone)"));
    }

    [Fact]
    public void LooseBodyIsFreedByAHit()
    {
        Play("Level1", "stone", "click -6 -2", "wait 1");
        Assert.Equal(RigidbodyConstraints2D.None, Obj("log").GetComponent<Rigidbody2D>().constraints);
    }

    [Fact]
    public void NarrowFragmentHidesAndWideStays()
    {
        // The chip still shows after 2.9 s of waiting and is hidden 0.2 s later, while the wider
        // slab stays.
        Play("Level1", "wait 2.9");
        Assert.True(Shown("chip"));
        Then("wait 0.2");
        Assert.False(Shown("chip"));
        Assert.True(Shown("slab"));
    }

    [Fact]
    public void HintHidesOnceTheFinishPanelShows()
    {
        Play("Level1", "wait 0.1");
        Assert.True(Shown("help"));
        // Shown by hand, so only Help's reaction to the panel is tested, without winning the
        // level.
        Obj("level_Finish").SetActive(true);
        Then("wait 0.1");
        Assert.False(Shown("help"));
    }

    [Fact]
    public void OneSoundControllerLivesOnAndSetsTheVolumes()
    {
        Play("MainMenu");
        var first = Object.FindObjectOfType<SoundController>();
        Then("soundoff", "load Level1");
        // After the load only one SoundController exists, and it is the main menu's, though Build
        // adds a sound object to Level1 too. Single also fails if none is left.
        Assert.Same(first, Engine.objects.Select(o => o.GetComponent<SoundController>()).Single(s => s != null));
        // Volumes set before the load still hold on the surviving controller's sources.
        Assert.Equal((0f, 0f, 0f), (first.button.volume, first.hit.volume, first.bG.volume));
        Then("soundon");
        Assert.Equal((1f, 1f, 1f), (first.button.volume, first.hit.volume, first.bG.volume));
    }
}
