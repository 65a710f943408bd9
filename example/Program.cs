using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: registers the scenes and the catalog, loads "PreMenuScene", then runs the
/// frames while it feeds the input script named first on the command line. The other arguments stay
/// on the command line for the game (EpicGamesPlatform reads -AUTH_TYPE and -AUTH_PASSWORD).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("usage: Example <input script> [-AUTH_TYPE exchangecode -AUTH_PASSWORD <code>]");
            return 2;
        }
        // -forceTouchControls: the levels' InputManager uses the touch state machine; -touchscreen: the
        // device has a touch screen (TouchInput), else the mouse emulates it (MouseInput).
        Scenes.ForceTouchControls = Array.IndexOf(args, "-forceTouchControls") > 0;
        Input.touchSupported = Array.IndexOf(args, "-touchscreen") > 0;
        Scenes.RegisterAll();
        SceneManager.LoadScene("PreMenuScene");
        new InputScript(Console.Out).Run(File.ReadAllLines(args[0]));
        return 0;
    }
}
