using UnityEngine;
using Xunit;
using A = AchievementManager.AchievementID;
using static LevelTests;

public class HazardTests
{
    [Fact] // Fire (checked on the stop) and water (on entry) put the ball back on the tee and count the stroke.
    public void FireAndWaterPutTheBallBackAndCountTheStroke()
    {
        using var game = At(1);
        game.Shoot(160, 0);
        Assert.True(Has(A.FirstHazard));
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.Equal(-7f, Ball.x, 2);
        game.Shoot(130, 120);
        Assert.Contains("Strokes: 2", game.Screen);
        Assert.Equal(-7f, Ball.x, 2);
    }

    [Fact] // The cow eats the ball (AnimalLover); it comes back to the tee, shown, with the stroke counted.
    public void TheCowEatsTheBallAndItComesBack()
    {
        using var game = At(2);
        game.Shoot(130, 0);
        Assert.True(Has(A.AnimalLover) && Has(A.FirstHazard));
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.Equal(-7f, Ball.x, 2);
        Assert.True(Game.Find<TheBall>().GetComponent<Renderer>().enabled);
    }

    [Fact] // A moving ball is out only past a 1-unit margin, a stopped one right past the bounds.
    public void OutOfBoundsHasAMarginWhileMovingAndNoneOnceStopped()
    {
        using var game = At(0);
        var ball = Game.Find<TheBall>();
        var minX = 0f;
        game.Shoot(-300, 0, 0);
        for (var i = 0; i < 240; i++, EngineHost.Frame(InputScript.FrameTime)) minX = Mathf.Min(minX, ball.transform.position.x);
        Assert.True(minX < -11);
        Assert.True(Has(A.FirstHazard));
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.Equal(-6f, Ball.x, 2);
        ball.transform.position = new Vector3(-10.2f, -2.8f, 0);
        game.Shoot(-45, 0, 0.5f);
        Assert.True(ball.isMoving && Ball.x < -10.2f);
        game.Run("wait 3");
        Assert.Contains("Strokes: 2", game.Screen);
        Assert.Equal(-10.2f, Ball.x, 2);
    }

    [Fact] // The cow's tail flicks a ball stopped by it on (CowsBack), all in one stroke.
    public void CowTailFlicksTheBallOn()
    {
        using var game = At(2);
        game.Shoot(150, 0, 10);
        Assert.True(Has(A.CowsBack));
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.True(Ball.x < -0.4f || Ball.x > 0.6f);
    }

    [Fact] // A ball resting in the basket ends the stroke with the golfer at the basket's stand point.
    public void BallCatcherEndsTheStroke()
    {
        using var game = At(2);
        game.Shoot(170, 120);
        Assert.Equal(3.8f, Ball.x, 1);
        Assert.Equal(2.4f, Game.Find<ZuckoController>().transform.position.x, 2);
        Assert.Contains("Strokes: 1", game.Screen);
    }

    [Fact] // Rule: on a stop the hole beats the bounds, the bounds beat the cow (delayed hazard), the cow beats the basket.
    public void StopChecksHoleThenBoundsThenHazardsThenControlObjects()
    {
        using var game = At(2);
        var bound = Game.Find<SceneController>().transform.parent.Find("UpperRight");
        Game.Find<CowHazard>().transform.Find("EatArea").position = new Vector3(3.8f, -2.6f, 0);
        bound.position = new Vector3(3.5f, 5, 0);
        game.Shoot(170, 120);
        Assert.True(Has(A.FirstHazard) && !Has(A.AnimalLover));
        Assert.Equal(-7f, Ball.x, 2);
        bound.position = new Vector3(10, 5, 0);
        game.Shoot(170, 120);
        Assert.True(Has(A.AnimalLover));
        Assert.True(Game.Find<ZuckoController>().transform.position.x < 0);
        bound.position = new Vector3(7, 5, 0);
        game.Shoot(160, 120, 4);
        Assert.Contains("level_end The Dump strokes=3", game.Log.ToString());
        game.Run("wait 16");
        Assert.True(Loaded("Level_04"));
    }
}
