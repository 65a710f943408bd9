// Stand-in for UnityEngine's legacy Input (mouse, keys, touches), fed by the host (Unity is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public int fingerId, tapCount;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> fed = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static bool touchSupported { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
        public static bool GetKey(KeyCode k) => now.Contains(k);
        public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !before.Contains(k);
        public static bool GetKeyUp(KeyCode k) => !now.Contains(k) && before.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);

        public static void SetMousePosition(Vector2 p) => mousePosition = p;
        public static void SetMouseButton(int b, bool down) => SetKey(KeyCode.Mouse0 + b, down);
        public static void SetKey(KeyCode k, bool down) { if (down) fed.Add(k); else fed.Remove(k); }
        public static void SetTouches(params Touch[] t) => touches = t ?? new Touch[0];

        internal static void NextFrame()
        {
            before.Clear(); before.UnionWith(now);
            now.Clear(); now.UnionWith(fed);
        }

        internal static void Clear()
        {
            fed.Clear(); now.Clear(); before.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            touchSupported = false;
        }
    }
}
