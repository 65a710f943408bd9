public static class Utils
{
    /// <summary>
    /// Demo builds play only this many levels.
    /// </summary>
    public const int NUM_OF_DEMO_LEVELS = 3;

    public static bool IsDemoBuild()
    {
#if DEMO
        return true;
#else
        return false;
#endif
    }
}
