using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace VeldeFen.GolfClubWasteland {
    /// <summary>
    /// Persistent owner of the level list, the current level and its best scores; loads level scenes
    /// additively next to the menu.
    /// </summary>
    public class GameManager : MonoBehaviour {
        public static GameManager instance;

        [SerializeField] private List<SceneListItem> sceneListItems = new List<SceneListItem>();
        /// <summary>
        /// Addressables keys kept loaded for the whole session, whatever level is open.
        /// </summary>
        [SerializeField] private List<string> sharedAssetKeys = new List<string>();

        private List<AsyncOperationHandle<UnityEngine.Object>> sharedAssets;
        private int currentLevelIndex = -1;
        private string loadedLevel;

        /// <summary>
        /// The included levels, in play order.
        /// </summary>
        public static List<SceneListItem> Levels => instance.GetSceneListItems();

        private void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this) {
                Destroy(gameObject);
            }
        }

        public List<SceneListItem> GetSceneListItems() {
            return sceneListItems.Where(s => s.IncludeScene).ToList();
        }

        public SceneListItem GetCurrentLevel() {
            return Levels[currentLevelIndex];
        }

        public int GetCurrentLevelIndex() {
            return currentLevelIndex;
        }

        public bool IsAlreadyFinishedCurrentLevel() {
            return GetBestLevelScore(GetCurrentLevel().FileName) > 0;
        }

        /// <summary>
        /// Index of the last level this build lets you play (demo builds stop early).
        /// </summary>
        public int GetLastPlayableLevelIndex() {
            var count = Levels.Count;
            return (Utils.IsDemoBuild() ? Mathf.Min(count, Utils.NUM_OF_DEMO_LEVELS) : count) - 1;
        }

        public bool IsLastPlayableLevel() {
            return currentLevelIndex >= GetLastPlayableLevelIndex();
        }

        public int GetBestLevelScore(string fileName) {
            return GamePrefManager.GetSceneScore(fileName);
        }

        /// <summary>
        /// True when strokes reach a wiki threshold of the current level that the saved best did not.
        /// </summary>
        public bool IsNewWikiUnlocked(int strokes) {
            var level = GetCurrentLevel();
            var best = GetBestLevelScore(level.FileName);
            return (Unlocks(level.WikiUnlock1, strokes) && !Unlocks(level.WikiUnlock1, best))
                || (Unlocks(level.WikiUnlock2, strokes) && !Unlocks(level.WikiUnlock2, best));
        }

        private static bool Unlocks(int threshold, int score) {
            return threshold > 0 && score > 0 && score <= threshold;
        }

        /// <summary>
        /// Keeps the lower non-zero score unless overwrite, then checks the hole achievements.
        /// </summary>
        public void TryToWriteScore(int strokes, bool overwrite) {
            var fileName = GetCurrentLevel().FileName;
            var best = GetBestLevelScore(fileName);
            if (overwrite || best == 0 || strokes < best) {
                GamePrefManager.SetSceneScore(fileName, strokes);
            }
            AchievementManager.instance.TryTriggerInHoleAchievements();
        }

        /// <summary>
        /// Loads the shared assets once; their handles are never released.
        /// </summary>
        public void LoadSceneSharedAssets() {
            sharedAssets ??= sharedAssetKeys.Select(k => Addressables.LoadAssetAsync<UnityEngine.Object>(k)).ToList();
        }

        /// <summary>
        /// Unloads the open level first, then loads level index additively; onLoaded runs a frame
        /// after the scene is in, so its objects have started.
        /// </summary>
        public void LoadLevel(int index, Action onLoaded) {
            StartCoroutine(LoadLevelRoutine(index, onLoaded));
        }

        private IEnumerator LoadLevelRoutine(int index, Action onLoaded) {
            yield return UnloadCurrentSceneAsync();
            currentLevelIndex = index;
            loadedLevel = Levels[index].FileName;
            yield return Addressables.LoadSceneAsync(loadedLevel, LoadSceneMode.Additive);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(loadedLevel));
            yield return null;
            onLoaded?.Invoke();
        }

        /// <summary>
        /// Unloads the open level scene if it is still loaded.
        /// </summary>
        public static IEnumerator UnloadCurrentSceneAsync() {
            if (instance.loadedLevel == null) {
                yield break;
            }
            var scene = SceneManager.GetSceneByName(instance.loadedLevel);
            instance.loadedLevel = null;
            if (scene.IsValid() && scene.isLoaded) {
                yield return SceneManager.UnloadSceneAsync(scene);
            }
        }
    }
}
