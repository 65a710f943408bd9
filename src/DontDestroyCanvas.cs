using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A canvas that outlives scene loads, and the entry to a full game restart.
/// </summary>
public class DontDestroyCanvas : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// "Void" holds RestartGame, which clears the persistent objects and boots "PreMenuScene" again.
    /// </summary>
    public static void ResetingGame()
    {
        SceneManager.LoadScene("Void");
    }
}
