// Stand-in for UnityEngine's legacy Input (mouse, keys, touches), fed by the host (Unity is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { LeftControl = 306, LeftAlt = 308, Mouse0 = 323 }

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
