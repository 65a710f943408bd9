/*
 * Holds one shared ease-in-out curve rising from 0 to 1 over time 0 to 1.
 */
using UnityEngine;

namespace VeldeFen.GolfClubWasteland.Commons {
    public static class CommonConstants {
        public static readonly AnimationCurve SMOOTH_ANIMATION_CURVE = AnimationCurve.EaseInOut(0, 0, 1, 1);
    }
}
