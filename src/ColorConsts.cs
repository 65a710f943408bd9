using UnityEngine;

public static class ColorConsts
{
    /// <summary>
    /// Text colour over a level's menu background.
    /// </summary>
    public enum MenuColor
    {
        light
    }

    public static readonly Color darkWhite = new Color(0.9f, 0.9f, 0.88f, 1f);
}
