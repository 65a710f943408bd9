namespace VeldeFen.Debug {
    /// <summary>
    /// Short names for the console: D for messages, E for errors.
    /// </summary>
    public static class Log {
        public static void D(string message) {
            UnityEngine.Debug.Log(message);
        }

        public static void E(string message) {
            UnityEngine.Debug.LogError(message);
        }
    }
}
