/*
 * Keeps one persistent instance that applies the saved window-mode preference when it first wakes
 * up. Any later copy is destroyed.
 */
using UnityEngine;

public class WindowsModeSetup : MonoBehaviour
{
    public static WindowsModeSetup instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            bool savedWindowsMode = GetSavedWindowsMode();
            SetWindowsMode(savedWindowsMode);
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }

    bool GetSavedWindowsMode()
    {
        return GamePrefManager.IsWindowsMode();
    }

    public void SetWindowsMode(bool isWindowsMode)
    {
        // On ultrawide screens with an aspect ratio of at least 2.33 (for example 2560x1080, about
        // 2.37), resolution is forced to 1920x1080. Elsewhere only the fullscreen flag changes. In
        // both cases the saved flag is passed in directly as the fullscreen value.
        if (Camera.main.aspect >= 2.33f)
            Screen.SetResolution(1920, 1080, isWindowsMode);
        else
            Screen.fullScreen = isWindowsMode;
    }
}
