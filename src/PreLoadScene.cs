/*
 * Runs the boot sequence that hands over to the Menu scene. Start raises background loading
 * priority, draws the Unity splash screen, preloads language assets and starts loading Menu
 * without activating it. After the splash it plays the logo animation and waits for both the load
 * and more than 5 seconds of logo time. It then activates Menu and waits for
 * AchievementManager.IsReady, then deactivates itself and sets isSceneLoaded. The first instance
 * persists across scene loads as a singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
using UnityEngine.ResourceManagement.AsyncOperations;
using FMODUnity;
using UnityEngine.ResourceManagement.ResourceProviders;
using VeldeFen.GolfClubWasteland;

public class PreLoadScene : MonoBehaviour {
    [SerializeField] private float waitTime = 5f;
    private const float VIDEO_TIME_ERROR = .1f;
    [SerializeField] private PressAnyKeyToContinue pressAnyKey;
    [SerializeField] private Animator untitledIntroAnimation;

    public static PreLoadScene instance;
    public bool IsSceneLoaded => isSceneLoaded;
    private bool isSceneLoaded;
    private float startTime;
    private AsyncOperationHandle<SceneInstance> sceneAsync;
    private bool endLoadSceneAsync;
    private bool sharedAssetsAlreadyLoaded;
    static bool hasMenuInMemory;


    private void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this) {
            Destroy(gameObject);
        }

    }


    IEnumerator Start() {
        VelnoTro.Log("[TIME => ] " + Time.realtimeSinceStartup +
            " [belbelia PreLoadScene] Setting the ThreadPriority to high!");
        Application.backgroundLoadingPriority = ThreadPriority.High;
        SplashScreen.Begin();


        yield return LocalizationManager.PreloadLanguageAssets();

        // With activateOnLoad false, the loaded scene is held back until ActivateAsync below; the
        // Completed handler asks GameManager to load the shared assets as soon as loading
        // finishes.
        sceneAsync = Addressables.LoadSceneAsync("Menu", loadMode: UnityEngine.SceneManagement.LoadSceneMode.Single, activateOnLoad: false, priority: 100);
        sceneAsync.Completed += LoadSceneSharedAssets;

        while (!SplashScreen.isFinished) {
            SplashScreen.Draw();
            yield return null;
        }

        // Uses unscaled time, so the logo wait ignores Time.timeScale; this local hides the field
        // of the same name.
        float startTime = Time.unscaledTime;
        untitledIntroAnimation.Play("LogoAnimation");

        Addressables.ResourceManager.Acquire(sceneAsync);
        yield return sceneAsync;

        VelnoTro.Log("Finished Loading Menu Scene");

        // The wait is measured from the logo start, not from the load finish. If the logo starts
        // at 2.0 s and Menu finishes loading at 4.5 s, this waits until after 7.0 s; if Menu
        // finishes at 9.0 s, there is no extra wait.
        yield return new WaitUntil(() => {
            return (Time.unscaledTime - startTime) > 5f;
        });
        endLoadSceneAsync = true;
        var asyncOp = sceneAsync.Result.ActivateAsync();
        while (!asyncOp.isDone) {
            VelnoTro.Log("Activating menu scene...");
            yield return null;
        }

        while (!AchievementManager.IsReady()) {
            VelnoTro.Log("Achievements manager isn't ready!!!");
            yield return new WaitForEndOfFrame();
        }
        this.enabled = false;
        gameObject.SetActive(false);

        isSceneLoaded = true;
        hasMenuInMemory = true;

        VelnoTro.Log(string.Format("PRE-SCENE UNLOADED IN: {0} seconds", Time.time - startTime));
    }

    private void LoadSceneSharedAssets(AsyncOperationHandle<SceneInstance> scene) {
        GameManager.instance.LoadSceneSharedAssets();
    }

}
