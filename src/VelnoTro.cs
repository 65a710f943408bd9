/*
 * Static logging wrapper; LogError and LogWarning forward their message to Unity's console.
 */
using UnityEngine;

public class VelnoTro
{
    public static void Log(string message)
    {
    }

    public static void LogError(object message)
    {

        Debug.LogError(message);
    }

    public static void LogWarning(object message)
    {

        Debug.LogWarning(message);
    }

}
