using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the example host builds it: fresh prefs, the console captured, input fed
/// through the example's input script steps. Tests hold one each and the engine is reset after it.
/// </summary>
public sealed class Game : IDisposable
{
    static bool registered;
    readonly TextWriter console = Console.Out;
    public readonly StringWriter Log = new StringWriter();
    readonly InputScript script;

    public Game(bool forceTouchControls = false, bool touchscreen = false)
    {
        EngineHost.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Console.SetOut(Log);
        Scenes.ForceTouchControls = forceTouchControls;
        Input.touchSupported = touchscreen;
        if (!registered) Scenes.RegisterAll();
        registered = true;
        script = new InputScript(Log);
    }

    /// <summary>Runs input script steps (see the README), e.g. "wait 2", "action UI/Confirm performed true".</summary>
    public void Run(params string[] steps) => script.Run(steps);

    /// <summary>Starts the game and waits until the menu shows PRESS ANY KEY.</summary>
    public Game Boot()
    {
        SceneManager.LoadScene("PreMenuScene");
        Run("wait 9");
        return this;
    }

    /// <summary>Boots, then chooses the mode (see ChooseMode).</summary>
    public Game Play(int mode = 0, float wait = 6) => Boot().ChooseMode(mode, wait);

    public void PressAnyKey() => Run("button Gamepad buttonSouth press", "wait 0.2", "button Gamepad buttonSouth release");

    /// <summary>At PRESS ANY KEY: presses a key and confirms the mode picked with that many Select-down steps (0 story,
    /// 1 challenge, 2 iron), then waits that long (by default until the first level takes input).</summary>
    public Game ChooseMode(int mode = 0, float wait = 6)
    {
        PressAnyKey();
        for (var i = 0; i < mode; i++) Run("action UI/Select performed 0,-1", "action UI/Select canceled");
        Run("action UI/Confirm performed true", $"wait {wait}");
        return this;
    }

    /// <summary>A mouse drag of (dx, dy) pixels from the screen centre, released, then waits.</summary>
    public void Shoot(float dx, float dy, float wait = 8)
    {
        Run("mouse move 960 540", "wait 0.1", "mouse press left", "wait 0.1",
            $"mouse move {960 + dx} {540 + dy}", "wait 0.2", "mouse release left", $"wait {wait}");
    }

    public string Screen => string.Join("\n", Text.VisibleTexts());

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(console);
        try { Directory.Delete(Application.persistentDataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}
