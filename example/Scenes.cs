using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes as the scene files would hold them, built in code, and the Addressables catalog. Only
/// objects, components and serialized fields: no game logic.
/// </summary>
public static partial class Scenes
{
    /// <summary>InputManager's editor option in the level scenes: the touch state machine instead of StandaloneInput.</summary>
    public static bool ForceTouchControls;

    public static void RegisterAll()
    {
        RegisterMenuScenes();
        RegisterLevels();
    }

    /// <summary>A GameObject under an optional parent; a tag and the active flag as in the editor.</summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true, string tag = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields by name, as Unity's deserialisation would.</summary>
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        return c;
    }

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<Text>(Go(name, parent, active));
        t.text = text;
        return t;
    }
}
