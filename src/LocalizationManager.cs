using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Texts by key from StreamingAssets/Languages/&lt;language&gt;.json (a flat JSON object).
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private static Dictionary<string, string> texts = new Dictionary<string, string>();
    private static string language = "en";

    public event Action onLanguageChange;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Loads the current language (English at first start).
    /// </summary>
    public static IEnumerator PreloadLanguageAssets()
    {
        Load(language);
        yield break;
    }

    private static void Load(string newLanguage)
    {
        // Read at once: frames run by the host outpace the disk, so waiting on an async read could outlast any wait.
        texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Languages", newLanguage + ".json")));
        language = newLanguage;
    }

    /// <summary>
    /// A missing key shows as the key itself.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        return texts.TryGetValue(key, out var value) ? value : key;
    }

    public void ChangeLanguage(string newLanguage)
    {
        Load(newLanguage);
        onLanguageChange?.Invoke();
    }
}
