/*
 * Turns each script line into engine calls. Device steps (mouse, key, button, touch, action)
 * change the input state, then exactly one frame runs at FrameTime. The wait, screen and echo
 * steps run frames for a span or print to the output, without that frame. Touch keeps a per-finger
 * table that each touch step updates and publishes sorted by finger, and Settle ages it after the
 * frame. Tap counts live in a separate table that outlives lifted fingers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Feeds the devices from an input script, one step a line (the README lists the steps), and runs the
/// frames in between at a fixed delta.
/// </summary>
public class InputScript
{
    public const float FrameTime = 1f / 60f;
    readonly TextWriter output;
    readonly Dictionary<int, Touch> touches = new Dictionary<int, Touch>();
    /// <summary>
    /// Maps each finger to the unscaled time of its last Began and its tap count. Entries stay
    /// after the finger leaves touches, so a lift followed by a new press can count as a double
    /// tap.
    /// </summary>
    readonly Dictionary<int, (float time, int count)> taps = new Dictionary<int, (float, int)>();

    public InputScript(TextWriter output)
    {
        this.output = output;
    }

    public void Run(IEnumerable<string> lines)
    {
        foreach (var line in lines) Step(line);
    }

    public void Step(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        switch (w[0])
        {
            case "wait":
                // Returns before the single frame at the end of Step, so a wait adds no extra
                // frame.
                EngineHost.Run(ParseFloat(w[1]), FrameTime);
                return;
            case "screen":
                output.WriteLine("== screen: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
                foreach (var text in Text.VisibleTexts()) output.WriteLine("   | " + text.Replace("\n", " / "));
                return;
            case "echo":
                output.WriteLine("== " + string.Join(' ', w.Skip(1)));
                return;
            case "mouse":
                // "mouse move x y" sets the position. Any other second word is a button step: down
                // only for "press", and button 1 only for "right".
                if (w[1] == "move") Input.SetMousePosition(new Vector2(ParseFloat(w[2]), ParseFloat(w[3])));
                else Input.SetMouseButton(w[2] == "right" ? 1 : 0, w[1] == "press");
                break;
            case "key":
                // The key name must match a KeyCode member exactly; any third word but "down"
                // releases the key.
                Input.SetKey(Enum.Parse<KeyCode>(w[1]), w[2] == "down");
                break;
            case "button":
                var device = InputSystem.devices.FirstOrDefault(d => d.name == w[1]) ?? InputSystem.AddDevice(new Gamepad());
                device.SetButton(w[2], w[3] == "press");
                break;
            case "touch":
                // The phase is read ignoring case, and a position is used only when both
                // coordinates follow.
                Touch(int.Parse(w[1]), Enum.Parse<TouchPhase>(w[2], true), w.Length > 4 ? new Vector2(ParseFloat(w[3]), ParseFloat(w[4])) : (Vector2?)null);
                break;
            case "action":
                var names = w[1].Split('/');
                InputSystem.SendAction(names[0], names[1], Enum.Parse<InputActionPhase>(w[2], true), w.Length > 3 ? Value(w[3]) : null);
                break;
            default:
                throw new FormatException("unknown step: " + line);
        }
        EngineHost.Frame(FrameTime);
        // Settling after the frame lets that frame see Began, Moved or Ended once, before the
        // finger turns Stationary or is removed.
        if (w[0] == "touch") Settle();
    }

    /// <summary>One finger's step: Began, Moved or Ended at a position (the last one if none).</summary>
    void Touch(int finger, TouchPhase phase, Vector2? position)
    {
        touches.TryGetValue(finger, out var t);
        // A new finger given no position starts from the default Touch's position.
        var p = position ?? t.position;
        t.fingerId = finger;
        t.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : p - t.position;
        t.position = p;
        t.phase = phase;
        t.deltaTime = FrameTime;
        if (phase == TouchPhase.Began)
        {
            // A second tap of the same finger within half a second counts as a double tap.
            var tap = taps.TryGetValue(finger, out var last) && Time.unscaledTime - last.time < 0.5f ? last.count + 1 : 1;
            // A Began at 2.0 s and another at 2.3 s give tapCount 2. One more at 2.6 s gives 3,
            // since each Began is compared with the previous one.
            taps[finger] = (Time.unscaledTime, tap);
            t.tapCount = tap;
        }
        touches[finger] = t;
        Input.SetTouches(touches.Values.OrderBy(x => x.fingerId).ToArray());
    }

    /// <summary>After the frame that saw them, moved fingers rest and lifted ones are gone.</summary>
    void Settle()
    {
        // The keys are copied first because the loop removes and replaces entries.
        foreach (var finger in touches.Keys.ToArray())
        {
            var t = touches[finger];
            if (t.phase == TouchPhase.Ended) { touches.Remove(finger); continue; }
            t.phase = TouchPhase.Stationary;
            t.deltaPosition = Vector2.zero;
            touches[finger] = t;
        }
        Input.SetTouches(touches.Values.OrderBy(x => x.fingerId).ToArray());
    }

    static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>"x,y" is a Vector2, a number a float, "true"/"false" a button.</summary>
    static object Value(string s)
    {
        var p = s.Split(',');
        if (p.Length == 2) return new Vector2(ParseFloat(p[0]), ParseFloat(p[1]));
        // "true" and "false" are tried before the float parse, so "0.5" becomes a float and "1,2"
        // a Vector2.
        return bool.TryParse(s, out var b) ? b : ParseFloat(s);
    }
}
