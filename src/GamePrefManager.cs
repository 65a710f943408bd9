using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game options, progress and achievement flags in PlayerPrefs. A scene score of 0 means never
/// finished.
/// </summary>
public static class GamePrefManager
{
    private const string SCORE_PREFIX = "score_";
    private const string ACHIEVEMENT_PREFIX = "achievement_";
    private const string SMART_BALLS = "smart_balls";
    private const string IRON_MODE = "iron_mode";
    private const string CHALLENGE_FINISHED = "challenge_finished";
    private const string CONTROLS_INVERTED = "controls_inverted";
    private const string WINDOWS_MODE = "windows_mode";

    /// <summary>
    /// First run: story mode is the saved mode.
    /// </summary>
    public static void Init()
    {
        if (!PlayerPrefs.HasKey(SMART_BALLS))
        {
            SetGameMode(false, false);
        }
    }

    public static int GetAchievementID(string id, int defaultValue)
    {
        return PlayerPrefs.GetInt(ACHIEVEMENT_PREFIX + id, defaultValue);
    }

    public static void SetAchievementID(string id, int value)
    {
        PlayerPrefs.SetInt(ACHIEVEMENT_PREFIX + id, value);
        PlayerPrefs.Save();
    }

    public static int GetSceneScore(string fileName)
    {
        return PlayerPrefs.GetInt(SCORE_PREFIX + fileName, 0);
    }

    public static void SetSceneScore(string fileName, int score)
    {
        PlayerPrefs.SetInt(SCORE_PREFIX + fileName, score);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Forgets the scores of the given levels; options and achievements stay.
    /// </summary>
    public static void ResetGameProgress(List<string> fileNames)
    {
        foreach (var fileName in fileNames)
        {
            PlayerPrefs.DeleteKey(SCORE_PREFIX + fileName);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Story: no smart balls, no iron. Challenge: smart balls. Iron: smart balls and iron.
    /// </summary>
    public static void SetGameMode(bool smartBalls, bool ironMode)
    {
        PlayerPrefs.SetInt(SMART_BALLS, smartBalls ? 1 : 0);
        PlayerPrefs.SetInt(IRON_MODE, ironMode ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool IsIronModeSelected()
    {
        return PlayerPrefs.GetInt(IRON_MODE, 0) == 1;
    }

    public static bool AreSmartBallsSelected()
    {
        return PlayerPrefs.GetInt(SMART_BALLS, 0) == 1;
    }

    public static void SetHasFinishedChallengeMode()
    {
        PlayerPrefs.SetInt(CHALLENGE_FINISHED, 1);
        PlayerPrefs.Save();
    }

    public static bool AreControlsInverted()
    {
        return PlayerPrefs.GetInt(CONTROLS_INVERTED, 0) == 1;
    }

    /// <summary>
    /// True is full screen.
    /// </summary>
    public static bool IsWindowsMode()
    {
        return PlayerPrefs.GetInt(WINDOWS_MODE, 1) == 1;
    }
}
