using UnityEngine;

public static class ColorConsts
{
    /// <summary>
    /// Text colour over a level's menu background: light text or dark text.
    /// </summary>
    public enum MenuColor
    {
        light,
        dark
    }

    public static readonly Color darkWhite = new Color(0.9f, 0.9f, 0.88f, 1f);
    public static readonly Color darkGrey = new Color(0.15f, 0.15f, 0.15f, 1f);
}
