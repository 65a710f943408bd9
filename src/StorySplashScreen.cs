using System;
using UnityEngine;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// The level title shown while the camera is up at the menu. Its object needs a RectTransform.
/// </summary>
public class StorySplashScreen : MonoBehaviour
{
    public static event Action<bool> SplashShown;

    [SerializeField] private Text title;

    /// <summary>
    /// Shows the level's localized name, or "story_end" past the last playable level, in light
    /// text. instant places the splash at once; otherwise it waits off screen for Move.
    /// </summary>
    public void SetUp(bool instant, int levelIndex)
    {
        var key = levelIndex <= GameManager.instance.GetLastPlayableLevelIndex() ? GameManager.Levels[levelIndex].FileName : "story_end";
        title.text = LocalizationManager.instance.GetLocalizedValue(key);
        title.color = ColorConsts.darkWhite;
        Move(instant ? 0 : 1);
        Show(true);
    }

    public void Show(bool show)
    {
        if (gameObject.activeSelf != show)
        {
            gameObject.SetActive(show);
            SplashShown?.Invoke(show);
        }
    }

    /// <summary>
    /// 0 is in place, 1 a screen height above it.
    /// </summary>
    public void Move(float offset)
    {
        ((RectTransform)transform).anchoredPosition = new Vector2(0, offset * Screen.height / CanvasScalerScript.scaleFactor);
    }
}
