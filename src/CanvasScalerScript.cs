using UnityEngine;

/// <summary>
/// Canvas units per screen pixel divisor; 1 unless the canvas sets another.
/// </summary>
public class CanvasScalerScript : MonoBehaviour
{
    public static float scaleFactor = 1f;
}
