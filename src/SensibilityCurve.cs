/*
 * Blends two curves sampled at the same power. Sensibility 0 gives LowCurve, 1 gives HighCurve and
 * 0.5 gives their average; Lerp clamps sensibility to 0..1.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SensibilityCurve", menuName = "CreatSensibilityCurve")]
public class SensibilityCurve : ScriptableObject
{
    public AnimationCurve LowCurve;
    public AnimationCurve HighCurve;

    public float Evaluate(float sensibility, float power)
    {
        return Mathf.Lerp(LowCurve.Evaluate(power), HighCurve.Evaluate(power), sensibility);
    }
}
