/*
 * Boots the game through its test harness and checks the start menu: which device becomes active
 * on the first key press, how the other devices are switched off and back on, how the default
 * PlayerInput drives the mode choice, and that choosing challenge loads Level_01 with input and
 * pause on. Each test builds its own Game in a using, so it is disposed when the test ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// The pressing pad becomes the active device (the others switched off, then the scheme step on), the modes show.
    [Fact]
    public void PressAnyKeyMakesThePressingDeviceActiveAndOpensTheModes()
    {
        using var game = new Game().Boot();
        // Device changes are collected only while PressAnyKey runs.
        var changes = new List<(InputDevice, InputDeviceChange)>();
        void Record(InputDevice d, InputDeviceChange c) => changes.Add((d, c));
        InputSystem.onDeviceChange += Record;
        // The handler is removed in finally, so a throwing press does not leave it attached to the
        // static InputSystem event for later tests.
        try { game.PressAnyKey(); }
        finally { InputSystem.onDeviceChange -= Record; }

        Assert.Equal(InputSystem.devices.OfType<Gamepad>().Single().deviceId, PlatformInputManager.instance.activeDeviceId);
        // Only the mouse's changes are compared: it must be disabled and then enabled, in that
        // order, with no other change recorded for it.
        Assert.Equal(new[] { (Mouse.current as InputDevice, InputDeviceChange.Disabled), (Mouse.current, InputDeviceChange.Enabled) },
            changes.Where(c => c.Item1 == Mouse.current));
        // Every device ends enabled, so switching the others off lasts only for the press.
        Assert.All(InputSystem.devices, d => Assert.True(d.enabled));
        Assert.Equal("Mouse&Keyboard", Game.Find<PlayerInput>().defaultControlScheme);
        Assert.DoesNotContain("PRESS ANY KEY", game.Screen);
        Assert.Contains("CHALLENGE", game.Screen);
        Assert.Contains("[Analytics] screen_visit game_mode", game.Log.ToString());
    }

    /// A pad disconnecting switches every device back on.
    [Fact]
    public void DisconnectingADeviceEnablesTheOthersAgain()
    {
        using var game = new Game().Boot();
        game.PressAnyKey();
        var pad = InputSystem.devices.OfType<Gamepad>().Single();
        var keyboard = InputSystem.devices.OfType<Keyboard>().Single();
        // The keyboard is disabled by hand first, so a true result shows that the pad's removal
        // and return switched it back on.
        InputSystem.DisableDevice(keyboard);
        InputSystem.RemoveDevice(pad, true);
        InputSystem.AddDevice(pad);
        Assert.True(keyboard.enabled);
    }

    /// Prefs Init writes story mode, the default PlayerInput runs the UI map and its actions drive InGameGui.
    [Fact]
    public void QuarantineInputWritesTheDefaultModeAndDrivesTheModeChoice()
    {
        using var game = new Game().Boot();
        // The smart_balls key exists right after boot, yet it reads as not selected, which is
        // story mode.
        Assert.True(PlayerPrefs.HasKey("smart_balls"));
        Assert.False(GamePrefManager.AreSmartBallsSelected());
        var input = Game.Find<PlayerInput>();
        Assert.Equal("PlayerInputDefault", input.name);
        Assert.Equal("UI", input.currentActionMap.name);

        game.PressAnyKey();
        // Each performed is followed by canceled, so every step counts as a separate press rather
        // than a held direction.
        for (var i = 0; i < 3; i++) game.Run("action UI/Select performed 0,-1", "action UI/Select canceled");
        // None of these three actions may close the choice: IRON is still on screen afterwards.
        game.Run("action UI/Confirm performed false", "action UI/Cancel performed true", "action UI/SecondarySelect performed 1");
        Assert.Contains("IRON", game.Screen);
        game.Run("action UI/Confirm performed true");
        Assert.True(GamePrefManager.IsIronModeSelected());
        Assert.DoesNotContain("IRON", game.Screen);
    }

    /// Challenge saves smart balls, Level_01 starts, the camera pans to the ball (a shot during the pan is refused)
    /// and input and pause come on.
    [Fact]
    public void ChallengeStartsTheFirstLevelWithInputOn()
    {
        // This shot comes during the camera pan and must be refused, so the stroke count below
        // stays 0.
        using var game = new Game().Play(1, 1.2f);
        game.Shoot(100, 100, 5);
        Assert.True(GamePrefManager.AreSmartBallsSelected());
        Assert.False(GamePrefManager.IsIronModeSelected());
        Assert.True(SceneManager.GetSceneByName("Level_01").isLoaded);
        Assert.True(InGameGui.instance.IsPauseAvailable);
        Assert.Contains("Strokes: 0", game.Screen);
        Assert.DoesNotContain("CHALLENGE", game.Screen);
        Assert.True(Camera.main.transform.position.x < -1);
        // A press at the screen centre now starts the squaring-up sound, which shows that input is
        // accepted after the pan.
        game.Run("mouse move 960 540", "mouse press left", "wait 0.5");
        Assert.Contains("[FMOD] start event:/Zucko/Golfer_Squaring_Up", game.Log.ToString());
        game.Run("action Gameplay/Pause performed true");
        Assert.Contains("PAUSED", game.Screen);
    }
}
