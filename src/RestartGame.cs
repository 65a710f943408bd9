/*
 * Keeps one persistent restarter object that can send the game back to "PreMenuScene". Init waits
 * for GameManager to unload the current scene, then destroys every other root object in this
 * object's scene. After the end of the frame it cleans up Addressables instances of the "Menu"
 * scene and loads "PreMenuScene" as the only scene. Init runs from Start. A later request is made
 * through the static SetShouldResetInNextFrame flag, which Update consumes on the next frame by
 * loading "Void".
 */
using VeldeFen.GolfClubWasteland;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour
{
    private static RestartGame instance; // singleton

    /// <summary>
    /// Static so any code can request a reset without a reference; the instance's Update reads it.
    /// </summary>
    static bool shouldIReset = false;

    void Awake()
    {
        if (instance == null) // singleton
        {
            // happens only the first time, afrer that we would have
            // many singletons! 
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    IEnumerator Start()
    {
        yield return Init();
    }

    IEnumerator Init()
    {
        yield return GameManager.UnloadCurrentSceneAsync();
        // After DontDestroyOnLoad this object's scene is the persistent one, so these are all
        // persistent roots.
        GameObject[] roots = instance.GetAllRootsOfDontDestroyOnLoad();

        for (int i = 0; i < roots.Length; i++)
        {
            // Skips itself so the restarter survives the cleanup.
            if (instance.gameObject != roots[i])
            {
                // Each destroy is wrapped separately, so one failure is logged and the remaining
                // roots are still processed.
                try
                {
                    DestroyImmediate(roots[i]);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }


        yield return new WaitForEndOfFrame();

        Addressables.ResourceManager.CleanupSceneInstances(SceneManager.GetSceneByName("Menu"));

        SceneManager.LoadScene("PreMenuScene", LoadSceneMode.Single);

        yield return null;
    }

    private void Update()
    {
        if (shouldIReset)
        {
            NOW();
            // Cleared after handling, so each request triggers the reset only once.
            shouldIReset = false;
        }
    }

    public static void SetShouldResetInNextFrame()
    {
        shouldIReset = true;
    }

    private static void NOW()
    {
        // first, we cleanup the current dontdestroyonload
        SceneManager.LoadScene("Void", LoadSceneMode.Single);
        instance.Init();
    }

    /// <summary>
    /// Returns all DontDestroyOnLoad GameObjects
    /// </summary>
    public GameObject[] GetAllRootsOfDontDestroyOnLoad()
    {
        return gameObject.scene.GetRootGameObjects();
    }
}
