using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputTests
{
    static Vector3 Ball => Game.Find<TheBall>().transform.position;

    /// A left drag shoots (stroke on the HUD, golfer walks beside the stopped ball); a right drag pans the camera.
    [Fact]
    public void MouseDragShootsAndRightDragPans()
    {
        using var game = new Game().Play();
        var camera = Camera.main.transform.position.x;
        game.Run("mouse move 1160 540", "mouse press right", "mouse move 960 540", "wait 0.1", "mouse release right", "wait 0.1");
        Assert.True(Camera.main.transform.position.x > camera + 1);

        game.Shoot(100, 100);
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.True(Ball.x > -5);
        Assert.Equal(Ball.x, Game.Find<ZuckoController>().transform.position.x, 0);
    }

    /// Gameplay/Aim started and performed, then Gameplay/Shoot, takes a shot through PlayerInput.
    [Fact]
    public void GamepadAimAndShootActionsTakeAShot()
    {
        using var game = new Game().Play();
        game.Run("action Gameplay/Aim started -0.25,-0.25", "action Gameplay/Aim performed -0.25,-0.25", "wait 0.5",
            "action Gameplay/Shoot performed true", "wait 8");
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.True(Ball.x > -5);
    }

    /// The pause menu switches to the UI map (aim cancelled, Gameplay actions dead) and Cancel switches back.
    [Fact]
    public void PauseMenuSwitchesTheActionMap()
    {
        using var game = new Game().Play();
        game.Run("mouse move 960 540", "mouse press left", "mouse move 1060 640", "wait 0.3", "action Gameplay/Pause performed true");
        Assert.Equal("UI", Game.Find<PlayerInput>().currentActionMap.name);
        Assert.Contains("[FMOD] stop event:/UI/Play_Angle_4_32", game.Log.ToString());
        Assert.DoesNotContain("[FMOD] pause event:/UI/Play_Angle_4_32", game.Log.ToString());
        game.Run("mouse release left", "action Gameplay/Aim started -0.25,-0.25", "action Gameplay/Shoot performed true", "action UI/Cancel performed true");
        Assert.Equal("Gameplay", Game.Find<PlayerInput>().currentActionMap.name);
        game.Run("wait 8");
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-6, Ball.x, 1);
    }

    /// forceTouchControls takes TouchInput on a touch screen (fingers), else MouseInput (the mouse as a finger);
    /// a press let go while the pause menu is open leaves the input free, with no aim and no error; with the mouse, an aim
    /// let go under the menu shoots when play resumes.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TouchControlsShootWithTheChosenInput(bool touchscreen)
    {
        using var game = new Game(forceTouchControls: true, touchscreen: touchscreen).Play();
        Assert.Contains("InputManager Awake input = com.veldefen.input." + (touchscreen ? "TouchInput" : "MouseInput"), game.Log.ToString());
        var (press, release) = touchscreen ? ("touch 0 began 960 540", "touch 0 ended") : ("mouse press left", "mouse release left");
        game.Run("mouse move 960 540", press, "wait 0.1", "action Gameplay/Pause performed true", release, "action UI/Cancel performed true", "wait 0.5");
        Assert.DoesNotContain("Golfer_Squaring_Up", game.Log.ToString());
        if (touchscreen) game.Run("touch 0 began 960 540", "wait 0.6", "touch 0 moved 1010 590", "touch 0 moved 1060 640", "wait 0.2", "touch 0 ended");
        else game.Run("mouse press left", "wait 0.6", "mouse move 1010 590", "mouse move 1060 640", "wait 0.2", "mouse release left");
        game.Run("wait 8");
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.True(Ball.x > -5);
        Assert.DoesNotContain("ERROR:", game.Log.ToString());
        if (touchscreen) return;
        game.Run("mouse move 960 540", "mouse press left", "wait 0.6", "mouse move 1010 590", "wait 0.2", "action Gameplay/Pause performed true",
            "mouse release left", "action UI/Cancel performed true", "wait 8");
        Assert.Contains("Strokes: 2", game.Screen);
    }

    /// Pause stops time and the golfer's sounds, Cancel resumes; restart from the menu zeroes the strokes and reports.
    [Fact]
    public void PauseMenuStopsTimeAndRestartsTheLevel()
    {
        using var game = new Game().Play();
        game.Shoot(100, 100, 0.6f);
        game.Run("action Gameplay/Pause performed true");
        var ball = Ball;
        game.Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ball, Ball);
        Assert.Contains("PAUSED", game.Screen);
        Assert.Contains("[FMOD] pause event:/Props/Ball_Flight", game.Log.ToString());

        game.Run("action UI/Cancel performed true", "wait 8");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("PAUSED", game.Screen);
        Assert.Contains("[FMOD] resume event:/Props/Ball_Flight", game.Log.ToString());
        Assert.Contains("Strokes: 1", game.Screen);

        game.Run("action Gameplay/Pause performed true", "action UI/Select performed 0,-1", "action UI/Select canceled", "action UI/Confirm performed true", "wait 6");
        Assert.Contains("[Analytics] level_reset First Tee strokes=1", game.Log.ToString());
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-6, Ball.x, 1);
    }

    /// Rule: a release within the cancel distance (0.3 inch) of the press point, or a right click while aiming, takes no shot.
    [Fact]
    public void ReleaseNearThePressPointOrRightClickCancelsTheAim()
    {
        using var game = new Game().Play();
        game.Run("mouse move 960 540", "mouse press left", "mouse move 1060 640", "wait 0.3", "mouse move 975 555", "wait 0.1", "mouse release left", "wait 1");
        game.Run("mouse press left", "mouse move 1060 640", "wait 0.3", "mouse press right", "mouse release right", "mouse release left", "wait 8");
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-6, Ball.x, 1);
        Assert.Equal(2, game.Log.ToString().Split("[FMOD] start event:/Zucko/Golfer_Squaring_Up").Length - 1);
    }

    /// Rule: with the screen density unknown (dpi 0) the cancel distance is 0, and a drag back to the press point still
    /// cancels rather than shoots, with the mouse controls and with the touch controls' mouse emulation.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackAtThePressPointCancelsWhenTheDpiIsUnknown(bool forceTouchControls)
    {
        using var game = new Game(forceTouchControls);
        Screen.dpi = 0;
        game.Play();
        game.Run("mouse move 960 540", "mouse press left", "wait 0.6", "mouse move 1060 640", "wait 0.2", "mouse move 960 540", "wait 0.2",
            "mouse release left", "wait 8");
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.Equal(-6, Ball.x, 1);
    }

    /// Rule: with controls_inverted the drag direction flips, so a drag down-left shoots up-right like a normal up-right drag.
    [Fact]
    public void InvertedControlsFlipTheShot()
    {
        using var game = new Game();
        PlayerPrefs.SetInt("controls_inverted", 1);
        game.Play();
        game.Shoot(-100, -100);
        Assert.Contains("Strokes: 1", game.Screen);
        Assert.True(Ball.x > -5);
    }

    /// Rule: leaving the last level for the mode choice gives the menu its UI map back, so a mode can be chosen again.
    [Fact]
    public void BackAtTheModeChoiceTheMenuTakesInputAgain()
    {
        using var game = new Game().Play();
        InGameGui.instance.GoToLevel(VeldeFen.GolfClubWasteland.GameManager.instance.GetLastPlayableLevelIndex() + 1);
        game.Run("wait 6");
        Assert.Contains("STORY", game.Screen);
        game.Run("action UI/Confirm performed true", "wait 6");
        Assert.DoesNotContain("STORY", game.Screen);
        Assert.Contains("Strokes: 0", game.Screen);
    }
}
