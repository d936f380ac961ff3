/*
 * Tests the game by driving GameScene and its AnimationElements through the stub engine, one fresh
 * scene per test in a temporary working folder of its own. Most tests step 1/30 s frames with
 * scene.Frames and then check the animator parameters, sounds, buttons, texts and saved prefs that
 * the game sets. Where the engine would call into the game from a clip event or the animator's
 * state machine, the tests call the method themselves (AnimationDone, RunComplete, LeaveState), so
 * each step can be checked between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's time, keys and saved prefs are shared: one test at a time, each in a folder of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder and so its own
    /// PlayerPrefs.txt.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    GameScene scene;
    AnimationElements game;

    public GameTests()
    {
        // This must come before the scene is built, since the scene reads and writes the highscore
        // through PlayerPrefs, whose file path is relative.
        Directory.SetCurrentDirectory(folder);
        Load(new GameScene());
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Tests that need other constructor arguments, or a second start in the same folder, build a
    /// new scene and swap both fields here.
    /// </summary>
    void Load(GameScene loaded)
    {
        scene = loaded;
        game = loaded.Elements;
    }

    // The Bat button's click, with the ball at depth z.
    void Tap(float z)
    {
        // Calls the batsman directly, skipping GameScene.Bat's button check and its frames, so the
        // state right after the click can be checked.
        game.Batsman.BatRad.Ball.position = new Vector3(0, 0, z);
        game.Batsman.Bat();
    }

    void LeaveState(string name)
    {
        // The stub animator has no state machine, so leaving a state is simulated by calling the
        // state behaviour's exit with the state's name.
        new BatsmanAnimator().OnStateExit(game.Batsman.BatsmanAnim, new AnimatorStateInfo(name), 0);
    }

    [Fact]
    public void PlayStartsTheGameWithTheFirstThrow()
    {
        scene.Play();
        Assert.True(game.Anim.GetBool("Play") && game.Logo.GetBool("Play") && game.Anim.GetBool("Throw"));
        Assert.Equal(1, game.Round);
        Assert.Equal(1, game.Anim.GetFloat("ThrowSpeed"));
        Assert.InRange(game.Anim.GetInteger("ThrowType"), 1, 3);
    }

    [Fact]
    public void BattingScoresTheBatTypeAndSendsTheBatsmanRunning()
    {
        scene.Play();
        // A depth of 9 lies outside the BatRadius's span of -2..2: only the swing sound plays and
        // the batsman does not run.
        Tap(9);
        Assert.True(game.SwingSnd.isPlaying);
        Assert.False(game.BatSnd.isPlaying || game.Batsman.Running);

        // At z -1 the bat type is 4, which is scored at once and sets the runs to 3.
        Tap(-1);
        Assert.Equal(4, game.Score);
        Assert.Equal(4, game.Anim.GetInteger("BatType"));
        Assert.InRange(game.Anim.GetInteger("BatRnd"), 1, 3);
        Assert.True(game.Anim.GetBool("Bat") && game.BatSnd.isPlaying && game.CheerBigSnd.isPlaying);
        Assert.NotNull(game.Worms[0].GetComponent<SpriteRenderer>().sprite);
        Assert.False(game.BatBtn.interactable);
        Assert.True(game.Batsman.Running);
        Assert.Equal(3, game.Batsman.BatsmanAnim.GetInteger("Runs"));
    }

    [Fact]
    public void RunsEndAndTheNextBallComesASecondLater()
    {
        scene.Play();
        Tap(-1);
        scene.Frames(0.5f);
        // Stands for the event at the end of the bat clip, which puts the score on the board and
        // shows the crowd and plane.
        game.AnimationDone();
        Assert.Equal("4", game.Scoreboard.text);
        Assert.True(game.Crowd.GetBool("Cheer") && game.Plane.GetBool("4") && game.BatBtn.interactable);
        // The music only comes back after a wicket: a normal round leaves its pitch alone.
        Assert.Equal(1, game.Music.pitch);
        for (int run = 0; run < 3; run++)
            game.Batsman.RunComplete();
        Assert.Equal(0, game.Batsman.BatsmanAnim.GetInteger("Runs"));
        // Leaving the Bat state does not bring the next ball: two seconds later it is still round
        // 1.
        LeaveState("Bat");
        scene.Frames(2);
        Assert.Equal(1, game.Round);
        LeaveState("Run");
        // After leaving Run, 0.9 s (27 frames) is not enough and 0.2 s more (6 frames, 1.1 s in
        // all) is, so the next throw comes one second later.
        scene.Frames(0.9f);
        Assert.Equal(1, game.Round);
        scene.Frames(0.2f);
        Assert.Equal(2, game.Round);
        Assert.Equal(game.SpeedCurve.Evaluate(2), game.Anim.GetFloat("ThrowSpeed"));
        Assert.True(game.Anim.GetFloat("ThrowSpeed") > 1);

        // The worms stopped with the bat clip.
        var worm = game.Worms[0].GetComponent<SpriteRenderer>();
        var shown = worm.sprite;
        // One worm frame's worth of time, enough to change the sprite if the worm were still
        // playing.
        Engine.Step(1 / game.Worms[0].FPS);
        Assert.Same(shown, worm.sprite);
    }

    [Fact]
    public void TheWicketEndsTheGameAndSavesABeatenHighscore()
    {
        // With 120 s between ads no ad is shown on game over, so the Retry button comes after one
        // second, not two.
        Load(new GameScene(secondsBetweenAds: 120));
        scene.Play();
        // Scores 4 through the whole run sequence, then replays the wicket steps of GameScene.Bat
        // one by one to check the state between them.
        scene.Bat(-1);
        game.TakeWicket();
        scene.Frames(1);
        Assert.True(game.IsGameOver);
        Assert.False(game.BatImg.enabled || game.BatBtn.interactable || game.Music.isPlaying);
        Assert.Equal(0, game.Music.pitch);
        game.GameOver();
        Assert.Equal(4, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("4", game.HighScoreboard.text);
        // Retry shows one second after GameOver: not after 0.9 s, but after 1.1 s.
        scene.Frames(0.9f);
        Assert.False(game.RetryBtn.gameObject.activeSelf);
        scene.Frames(0.2f);
        Assert.True(game.RetryBtn.gameObject.activeSelf && game.RetryBtn.interactable && game.RetryImg.enabled);
        Assert.False(game.BatBtn.gameObject.activeSelf);
    }

    [Fact]
    public void RetryStartsAgainAndTheMusicComesBackAfterTheFirstHit()
    {
        scene.Play();
        scene.Bat(-1);
        // A miss takes the wicket path, and GameScene.Bat returns only once Retry is shown.
        scene.Bat(9);
        scene.Retry();
        Assert.False(game.IsGameOver || game.Anim.GetBool("Bat") || game.Batsman.Running);
        Assert.True(game.Anim.GetBool("Retry"));
        Assert.Equal("0", game.Scoreboard.text);
        Assert.Equal(1, game.Round);
        Assert.Equal(1, game.Anim.GetFloat("ThrowSpeed"));
        Assert.True(game.BatBtn.gameObject.activeSelf && game.BatBtn.interactable && game.BatImg.enabled);
        Assert.False(game.Music.isPlaying);

        // z 0.5 gives bat type 2 and two runs, the first hit after the retry.
        Assert.Equal(2, scene.Bat(0.5f));
        Assert.Equal(2, game.Score);
        Assert.True(game.Music.isPlaying);
        Assert.Equal(1, game.Music.pitch);
    }

    [Fact]
    public void TheHighscoreIsKeptAcrossStarts()
    {
        // Building the scene has already saved a Highscore key, although the folder started empty.
        Assert.True(PlayerPrefs.HasKey("Highscore"));
        scene.Play();
        // -2 scores 6, and the miss ends the game and saves it; the next scene is built in the
        // same folder and reads it back.
        scene.Bat(-2);
        scene.Bat(9);
        Load(new GameScene());
        Assert.Equal(6, game.Highscore);
        Assert.Equal("6", game.HighScoreboard.text);

        // A lower score keeps it.
        scene.Play();
        scene.Bat(-1);
        scene.Bat(9);
        Assert.Equal(6, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("6", game.HighScoreboard.text);
    }

    [Fact]
    public void AnAdShowsOnlyAfterTheIntervalAndTheNextOneLoads()
    {
        // The interval counts from the scene's load: at 4.9 s (147 frames) with 5 s between ads it
        // is too early, at 5.1 s an ad shows.
        scene.Frames(4.9f);
        Assert.False(scene.Ads.ShowAd());
        scene.Frames(0.2f);
        Assert.True(scene.Ads.ShowAd());
        // Showing restarts the interval, and the stub ad closes at once, so the next one is loaded
        // and due 5 s later.
        scene.Frames(0.2f);
        Assert.False(scene.Ads.ShowAd());
        scene.Frames(5);
        Assert.True(scene.Ads.ShowAd());
        Assert.Equal(2, scene.AdsShown);
    }

    [Fact]
    public void NoAdWhenTheLoadFailed()
    {
        // The stub fails an empty ad unit id during the load, so Error is set by the end of the
        // constructor's first frame.
        Load(new GameScene(adUnitId: "", secondsBetweenAds: 0));
        Assert.False(string.IsNullOrEmpty(scene.Ads.Error));
        scene.Frames(1);
        Assert.False(scene.Ads.ShowAd());
        Assert.Equal(0, scene.AdsShown);
    }

    [Fact]
    public void RetryWaitsASecondMoreAfterAnAd()
    {
        // With no interval, GameOver shows an ad at once, and Retry then appears after 2 s: not at
        // 1.9 s (57 frames), but at 2.1 s.
        Load(new GameScene(secondsBetweenAds: 0));
        game.TakeWicket();
        game.GameOver();
        scene.Frames(1.9f);
        Assert.Equal(1, scene.AdsShown);
        Assert.False(game.RetryBtn.gameObject.activeSelf);
        scene.Frames(0.2f);
        Assert.True(game.RetryBtn.gameObject.activeSelf);
    }

    [Fact]
    public void WormsCycleTheirSpritesAndStopOnTheLast()
    {
        var worm = game.Worms[0];
        var renderer = worm.GetComponent<SpriteRenderer>();
        var shown = new List<int>();
        worm.Play();
        for (int i = 0; i < 5; i++)
        {
            shown.Add(Array.IndexOf(worm.Sprites, renderer.sprite));
            Engine.Step(1 / worm.FPS);
        }
        // One step of 1/FPS moves one sprite on, wrapping from index 2 back to 0.
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }, shown);
        worm.Stop();
        Engine.Step(1 / worm.FPS);
        Assert.Same(worm.Sprites[2], renderer.sprite);
        // Stop and Play within one wait: only the new loop runs, one sprite a frame.
        worm.Play();
        worm.Stop();
        worm.Play();
        Engine.Step(1 / worm.FPS);
        Assert.Same(worm.Sprites[1], renderer.sprite);
    }

    [Fact]
    public void TheQuadShowsItsRectangleOfTheAtlas()
    {
        var uv = scene.Quad.GetComponent<MeshFilter>().mesh.uv;
        // The rectangle x 128, w 256 on a 512-wide texture gives u 128/512 = 0.25 to 384/512 =
        // 0.75. The y values fit a rectangle measured down from the top, with v from 1 - 128/256 =
        // 0.5 to 1 - 64/256 = 0.75.
        Assert.Equal(new[] { 0.25f, 0.75f, 0.25f, 0.75f }, Array.ConvertAll(uv, p => p.x));
        Assert.Equal(new[] { 0.5f, 0.5f, 0.75f, 0.75f }, Array.ConvertAll(uv, p => p.y));
    }

    [Fact]
    public void PauseFreezesTheGameAndF9WritesTheNextFreeScreenshot()
    {
        scene.Play();
        scene.Press(KeyCode.F7);
        // While paused, Bat waits for the next round until its 300-frame limit runs out, so Round
        // stays at 1 until F8 and 1.1 s more.
        scene.Bat(-1);
        Assert.Equal(1, game.Round);
        scene.Press(KeyCode.F8);
        scene.Frames(1.1f);
        Assert.Equal(2, game.Round);

        Directory.CreateDirectory("C:/Screenshots");
        // An existing screenshot1.png must be left alone, so F9 writes the next free number.
        File.WriteAllText("C:/Screenshots/screenshot1.png", "earlier");
        scene.Press(KeyCode.F9);
        Assert.True(File.Exists("C:/Screenshots/screenshot2.png"));
        Assert.Equal("earlier", File.ReadAllText("C:/Screenshots/screenshot1.png"));
    }

    [Fact]
    public void EscapeQuits()
    {
        scene.Press(KeyCode.Escape);
        Assert.True(scene.Quit);
    }

    [Fact]
    public void TheBallsDepthGivesTheBatType()
    {
        var bat = game.Batsman.BatRad;
        int TypeAt(float z)
        {
            bat.Ball.position = new Vector3(0, 0, z);
            return bat.GetBatType();
        }
        // z 2, at the edge, gives no type. 1.9 gives type 1, 0 gives type 3 and -2 gives type 6,
        // from the first to the last of the five fifths.
        Assert.Equal(0, TypeAt(2));
        Assert.Equal(1, TypeAt(1.9f));
        Assert.Equal(3, TypeAt(0));
        Assert.Equal(6, TypeAt(-2));
        Assert.Equal(1, bat.GetBatThreshold(0).BatType);
        Assert.Equal(1, bat.GetBatThreshold(0.2f).BatType);
        Assert.Equal(6, bat.GetBatThreshold(1).BatType);
        // A share beyond every threshold's range gives no threshold.
        Assert.Null(bat.GetBatThreshold(1.5f));
    }

    [Fact]
    public void ATapAfterTheWicketChangesNothing()
    {
        scene.Play();
        game.TakeWicket();
        Tap(-1);
        Assert.Equal(0, game.Score);
        Assert.False(game.Batsman.Running || game.BatSnd.isPlaying || game.SwingSnd.isPlaying);
        // Calling the game's own Bat with a type after the wicket plays the swing sound but adds
        // nothing to the score.
        game.Bat(4);
        Assert.Equal(0, game.Score);
        Assert.True(game.SwingSnd.isPlaying);
    }

    [Fact]
    public void ThrowSpeedFollowsTheCurve()
    {
        float SpeedAt(int round)
        {
            // Throw moves on to the next round, so round - 1 here makes it throw round number
            // round.
            game.Round = round - 1;
            game.Throw();
            return game.Anim.GetFloat("ThrowSpeed");
        }
        Assert.Equal(1, SpeedAt(1));
        Assert.InRange(SpeedAt(50), 2, 49);
        // The speed holds at 50 from round 100 on, since the curve keeps its end value.
        Assert.Equal(50, SpeedAt(100));
        Assert.Equal(50, SpeedAt(150));
    }
}
