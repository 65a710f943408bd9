using Epic.OnlineServices.Achievements;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using VeldeFen.GolfClubWasteland;
using Xunit;
using A = AchievementManager.AchievementID;

public class LevelTests
{
    /// <summary>A started game (0 story, 1 challenge, 2 iron) taken to that level by the game's own level loading.</summary>
    internal static Game At(int level, int mode = 0)
    {
        var game = new Game().Play(mode);
        if (level > 0) { InGameGui.instance.GoToLevel(level); game.Run("wait 10"); }
        return game;
    }

    internal static bool Has(A id) => AchievementManager.instance.IsTaskCompleted(id);
    internal static Vector3 Ball => Game.Find<TheBall>().transform.position;
    internal static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
    static void Replay(Game game) => game.Run("action Gameplay/Pause performed true", "action UI/SecondarySelect performed 1", "wait 2");
    static string Animation => Game.Find<ZuckoController>().GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name;

    [Fact] // A story hole in one is logged, saved and rewarded, then the exit walk leads to Level_02. Started
    // without an exchange code, the sign-in fails and nothing reaches Epic, yet the hole finishes.
    public void StoryHoleIsSavedAndTheGolferWalksOnToTheNextLevel()
    {
        using var game = At(0);
        var sent = AchievementsInterface.Unlocked.Count;
        game.Shoot(135, 135, 4);
        Assert.Contains("Login returned InvalidAuth", game.Log.ToString());
        Assert.Contains("level_end First Tee strokes=1", game.Log.ToString());
        Assert.Equal(1, GamePrefManager.GetSceneScore("Level_01"));
        Assert.True(Has(A.FirstHole) && Has(A.FirstPar) && !Has(A.Story));
        Assert.Equal(1, GamePrefManager.GetAchievementID(nameof(A.FirstPar), 0));
        Assert.Equal(sent, AchievementsInterface.Unlocked.Count);
        Assert.Contains("New wiki entry unlocked!", game.Screen);
        game.Run("wait 12");
        Assert.Equal(1, GameManager.instance.GetCurrentLevelIndex());
        Assert.True(Loaded("Level_02") && !Loaded("Level_01"));
    }

    [Fact] // A challenge hole shows the end screen (UI map) with strokes over par; Next goes on to Level_02 (Gameplay map).
    public void ChallengeHoleShowsTheEndScreenAndNextGoesOn()
    {
        using var game = At(0, 1);
        game.Shoot(135, 135, 4);
        Assert.Contains("YOU SCORED 1/3", game.Screen);
        Assert.True(Loaded("Level_01"));
        Assert.Equal("UI", Game.Find<PlayerInput>().currentActionMap.name);
        game.Run("action UI/Confirm performed true", "wait 10");
        Assert.Equal(1, GameManager.instance.GetCurrentLevelIndex());
        Assert.True(Loaded("Level_02"));
        Assert.Equal("Gameplay", Game.Find<PlayerInput>().currentActionMap.name);
    }

    [Fact] // The challenge limit: on par 3 two strokes go on, the third self-destructs the ball and resets.
    public void ChallengeSelfDestructsOnReachingParAndResetsTheLevel()
    {
        using var game = At(0, 1);
        game.Shoot(60, 0, 6);
        game.Shoot(60, 0, 6);
        Assert.Contains("Strokes: 2", game.Screen);
        game.Shoot(60, 0, 2);
        Assert.Contains("Par reached. Ball self-destructs.", game.Screen);
        game.Run("wait 8");
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-6f, Ball.x, 2);
    }

    [Fact] // Rule: without smart balls (story) reaching par in strokes ends nothing.
    public void StoryModeHasNoStrokeLimit()
    {
        using var game = At(0);
        for (var i = 0; i < 3; i++) game.Shoot(60, 0, 6);
        game.Run("wait 6");
        Assert.Contains("Strokes: 3", game.Screen);
        Assert.True(Ball.x > -5);
    }

    [Fact] // The last level gives Challenge; the end screen's Replay restarts it, Previous loads Level_04.
    public void LastChallengeLevelGivesChallengeAndTheEndScreenReplaysOrGoesBack()
    {
        using var game = At(4, 1);
        game.Shoot(130, 160, 7);
        Assert.True(Has(A.Challenge));
        Assert.Contains("YOU SCORED 1/5", game.Screen);
        game.Run("action UI/Select performed -1,0", "action UI/Select canceled", "action UI/Confirm performed true", "wait 3");
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-7f, Ball.x, 2);
        game.Shoot(130, 160, 7);
        game.Run("action UI/Select performed -1,0", "action UI/Select performed -1,0", "action UI/Confirm performed true", "wait 10");
        Assert.Equal(3, GameManager.instance.GetCurrentLevelIndex());
        Assert.True(Loaded("Level_04"));
    }

    [Fact] // In iron mode a hazard costs a stroke, wipes and syncs every score and restarts the game through "Void".
    public void IronHazardWipesProgressAndRestartsTheGame()
    {
        using var game = At(0, 2);
        GamePrefManager.SetSceneScore("Level_04", 2);
        game.Shoot(-300, 0, 1.5f);
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.Contains("Hazard in iron mode. Everything self-destructs.", game.Screen);
        Assert.Equal(0, GamePrefManager.GetSceneScore("Level_04"));
        Assert.Contains("[Cloud] Level_04 = 0", game.Log.ToString());
        game.Run("wait 9");
        Assert.NotNull(Game.Find<RestartGame>());
        Assert.True(Loaded("PreMenuScene") && !Loaded("Level_01"));
        game.Run("wait 9");
        Assert.Contains("PRESS ANY KEY", game.Screen);
    }

    [Fact] // Beating the last level in iron mode plays the iron answer, then gives IronWill and the end screen.
    public void BeatingTheLastIronLevelGivesIronWill()
    {
        using var game = At(4, 2);
        game.Shoot(130, 160, 7);
        Assert.Contains("You beat iron mode!", game.Screen);
        game.Run("wait 4");
        Assert.Equal("iron_answer", Animation);
        game.Run("wait 4");
        Assert.True(Has(A.IronWill) && !Has(A.Challenge));
        Assert.Contains("YOU SCORED 1/5", game.Screen);
    }

    [Fact] // On Old Mall both sale signs, the bar and a drop through the hoop each give theirs; the zone makes him dance.
    public void OldMallSignsBarHoopAndDanceZoneGiveTheirAchievements()
    {
        using var game = At(3);
        game.Shoot(110, 0);
        Assert.True(Has(A.HitAllSigns));
        Replay(game);
        game.Shoot(80, 200);
        Assert.True(Has(A.HittingTheBar));
        Replay(game);
        game.Shoot(220, 120);
        Assert.True(Has(A.BasketBall));
        Replay(game);
        game.Shoot(130, 0, 10);
        Assert.True(Has(A.PartyAnimal));
        Assert.Equal("dance", Animation);
    }

    [Fact] // Idling in Dry Lake's zone, the golfer meditates only after 5 s (StandingAround).
    public void IdlingFiveSecondsInTheZoneMeditates()
    {
        using var game = At(1);
        game.Shoot(80, 80, 4);
        Assert.False(Has(A.StandingAround));
        game.Run("wait 6");
        Assert.True(Has(A.StandingAround));
        Assert.Equal("meditate", Animation);
    }

    [Fact] // One broken pane is not enough; breaking both in one shot gives BreaksSpines.
    public void BreakingEveryPaneGivesBreaksSpines()
    {
        using var game = At(4);
        game.Shoot(120, 0);
        Assert.Single(Object.FindObjectsOfType<GlassController>(), g => g.broken);
        Assert.False(Has(A.BreaksSpines));
        Replay(game);
        game.Shoot(190, 0);
        Assert.True(Has(A.BreaksSpines));
    }
}
