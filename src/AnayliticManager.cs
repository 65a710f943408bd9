using UnityEngine;

/// <summary>
/// Analytics is an outside service; the reports are only logged.
/// </summary>
public static class AnayliticManager
{
    public static void ReportLevelReset(string level, int strokes)
    {
        Debug.Log($"[Analytics] level_reset {level} strokes={strokes}");
    }

    public static void ReportLevelEnd(string level, int strokes)
    {
        Debug.Log($"[Analytics] level_end {level} strokes={strokes}");
    }

    public static void ReportScreenVisit(string screen)
    {
        Debug.Log($"[Analytics] screen_visit {screen}");
    }
}
