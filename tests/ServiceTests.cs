using System;
using System.Diagnostics;
using System.IO;
using Epic.OnlineServices.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;
using Xunit;
using static AchievementManager.AchievementID;

public class ServiceTests
{
    static void InOrder(string log, params string[] lines)
    {
        var at = 0;
        foreach (var line in lines)
        {
            at = log.IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(at >= 0, "not in order: " + line);
        }
    }

    static VideoPlayerUtility ToLastLevel(Game game)
    {
        InGameGui.instance.GoToLevel(4);
        game.Run("wait 8");
        return Game.Find<SceneController>().transform.parent.GetComponentInChildren<VideoPlayerUtility>(true);
    }

    [Fact] // The example started with an exchange code signs in, and the hole's achievements reach Epic for the new user.
    public void PlayScriptSignsInAndSendsTheHoleAchievementsToEpic()
    {
        var dir = AppContext.BaseDirectory;
        var script = Path.Combine(dir, "..", "..", "..", "..", "example", "play.txt");
        if (Directory.Exists(Path.Combine(dir, "PersistentData"))) Directory.Delete(Path.Combine(dir, "PersistentData"), true);
        var run = Process.Start(new ProcessStartInfo("dotnet", $"Example.dll {script} -AUTH_TYPE exchangecode -AUTH_PASSWORD code") { WorkingDirectory = dir, RedirectStandardOutput = true });
        var log = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        Assert.Equal(0, run.ExitCode);
        Assert.Contains("[EOS] Auth login with exchange code: Success", log);
        Assert.Contains("[EOS] Unlocked FirstHole for puid-", log);
        Assert.Contains("[EOS] Unlocked FirstPar for puid-", log);
    }

    [Fact] // With the SDK already configured in the process the platform is not created, and boot goes on with no sign-in
    // and no error.
    public void AlreadyConfiguredSdkSkipsTheSignInWithoutAnError()
    {
        using var game = new Game();
        PlatformInterface.Initialize(new InitializeOptions());
        game.Boot();
        PlatformInterface.Shutdown();
        Assert.Contains("Already initialize platform", game.Log.ToString());
        Assert.DoesNotContain("ERROR:", game.Log.ToString());
        Assert.Contains("PRESS ANY KEY", game.Screen);
    }

    [Fact] // Par tiers count saved scores from 1 to par over all levels; HoleInOneX needs three scores of 1.
    public void ParTiersAndHoleInOneXCountTheSavedScores()
    {
        using var game = new Game().Boot();
        var achievements = AchievementManager.instance;
        void Scores(params int[] strokes)
        {
            for (var i = 0; i < strokes.Length; i++) GamePrefManager.SetSceneScore("Level_0" + (i + 1), strokes[i]);
            achievements.TryTriggerInHoleAchievements();
        }
        Scores(0, 0, 5, 6);
        Assert.True(achievements.IsTaskCompleted(FirstHole));
        Assert.False(achievements.IsTaskCompleted(FirstPar));
        Scores(1, 1, 5, 5);
        Assert.True(achievements.IsTaskCompleted(FirstPar));
        Assert.False(achievements.IsTaskCompleted(HoleInOneX));
        Scores(1, 1, 1, 5);
        Assert.True(achievements.IsTaskCompleted(HoleInOneX));
        Assert.False(achievements.IsTaskCompleted(Par5));
        Scores(1, 1, 1, 5, 5);
        Assert.True(achievements.IsTaskCompleted(Par5));
        Assert.False(achievements.IsTaskCompleted(Par10));
    }

    [Fact] // The golfer's sounds: the geiger's volume and pitch by power, swing by power, the landing, sand landing, walking paused with the menu.
    public void GolferSoundsFollowTheShotAndPauseWithTheMenu()
    {
        using var game = new Game().Play();
        game.Run("mouse move 960 540", "wait 0.1", "mouse press left", "wait 0.1", "mouse move 1060 540", "wait 0.2",
            "mouse move 1260 540", "wait 0.2", "mouse release left", "wait 20");
        game.Shoot(80, 80, 2.5f);
        game.Run("action Gameplay/Pause performed true", "wait 0.5", "action UI/Cancel performed true", "wait 3");
        const string aim = " event:/UI/Play_Angle_4_32", walk = " event:/Zucko/Golfer_Walking";
        InOrder(game.Log.ToString(), "[FMOD] volume 0.31" + aim, "[FMOD] pitch 0.72" + aim, "[FMOD] start" + aim, "[FMOD] volume 0.62" + aim,
            "[FMOD] pitch 1.34" + aim, "[FMOD] stop" + aim, "[FMOD] start event:/Zucko/Golfer_Main_Swing", "[FMOD] start event:/Zucko/Golfer_Putt_Swing_0.9",
            "[FMOD] Landing 1 event:/Props/Ball_Flight", "[FMOD] start event:/Zucko/Golfer_Lands_Sand", "[FMOD] start" + walk, "[FMOD] pause" + walk,
            "[FMOD] resume" + walk, "[FMOD] stop" + walk);
    }

    [Fact] // Holing the last story level gives Story and plays the ending: fade in, the clip with its audio,
    // its end and fade out, then the mode choice.
    public void CinematicFadesInPlaysEndsAndFadesOut()
    {
        using var game = new Game().Play();
        var video = ToLastLevel(game);
        var fade = video.GetComponent<CanvasGroup>();
        game.Shoot(130, 160, 7);
        Assert.True(AchievementManager.instance.IsTaskCompleted(Story));
        Assert.Equal(1, fade.alpha, 3);
        Assert.True(video.isPlaying());
        Assert.True(video.GetComponent<AudioSource>().isPlaying);
        game.Run("wait 6");
        InOrder(game.Log.ToString(), "[Video] play ending", "[Video] end ending");
        Assert.Equal(0, fade.alpha, 3);
        Assert.Contains("STORY", game.Screen);
    }

    [Fact] // ForceEndVideo skips the cinematic: stopped and faded out, and the game goes on at once.
    public void ForceEndVideoSkipsTheCinematic()
    {
        using var game = new Game().Play();
        var video = ToLastLevel(game);
        game.Shoot(130, 160, 7);
        video.ForceEndVideo();
        game.Run("wait 4");
        Assert.Contains("[Video] stop ending", game.Log.ToString());
        Assert.Equal(0, video.GetComponent<CanvasGroup>().alpha, 3);
        Assert.Contains("STORY", game.Screen);
    }

    [Fact] // A restart clears the persistent objects and boots to the menu again, from which a level loads cleanly.
    public void RestartingTheGameBootsAgainToTheMenu()
    {
        using var game = new Game().Play();
        var old = new UnityEngine.Object[] { GameManager.instance, AchievementManager.instance, InGameGui.instance, Game.Find<SceneController>() };
        DontDestroyCanvas.ResetingGame();
        game.Run("wait 9");
        Assert.All(old, o => Assert.True(o == null));
        Assert.True(GameManager.instance != null && AchievementManager.IsReady());
        Assert.False(SceneManager.GetSceneByName("Level_01").isLoaded);
        Assert.Contains("PRESS ANY KEY", game.Screen);
        game.ChooseMode();
        Assert.True(SceneManager.GetSceneByName("Level_01").isLoaded);
        Assert.DoesNotContain("ERROR:", game.Log.ToString());
    }

    class Solo : SingletonInstance<Solo> { }

    [Fact] // The small parts on their own objects, as a scene would hold them.
    public void SmallPartsDoTheirOneThing()
    {
        using var game = new Game();
        var curve = ScriptableObject.CreateInstance<SensibilityCurve>();
        curve.LowCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        curve.HighCurve = AnimationCurve.EaseInOut(0, 0, 1, 3);
        var go = Scenes.Go("Parts");
        var bar = Scenes.Add<Scrollbar>(go);
        Scenes.Add<ScrollbarStepsUpdater>(go, ("stepsAmount", 7));
        var devOnly = Scenes.Go("DevOnly");
        Scenes.Add<AvailableInDevModeOnly>(devOnly);
        var flare = Scenes.Add<PS4LensFlareDeactivator>(go);
        var sprite = Scenes.Add<SpriteRenderer>(go);
        var first = Scenes.Add<Solo>(Scenes.Go("First"));
        var copy = Scenes.Add<Solo>(Scenes.Go("Copy"));
        VelnoTro.Log("dropped");
        VelnoTro.LogError("forwarded");
        game.Run("wait 0.1");
        Assert.Equal(1.5f, curve.Evaluate(0.25f, 1), 4);
        Assert.Equal(7, bar.numberOfSteps);
        Assert.True(devOnly == null && go != null);
        Assert.True(flare.enabled && sprite.enabled);
        Assert.Same(first, Solo.GetInstance());
        Assert.True(copy == null && first != null);
        Assert.DoesNotContain("dropped", game.Log.ToString());
        Assert.Contains("ERROR: forwarded", game.Log.ToString());
    }
}
