/*
 * Serializable description of one scene in the game's scene list; Par reads the serialized field
 * pair. AchievementManager uses FileName as the key for saved scores and Par as the highest score
 * that counts as completed. The constructor sets only the include flag, par, title and file name,
 * leaving the atmosphere sound, wiki unlocks and scene path at their defaults.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

namespace VeldeFen.GolfClubWasteland {
    [System.Serializable]
    public class SceneListItem {
        [SerializeField] private bool includeScene;
        [SerializeField] private AthmosSoundType atmosSound;
        [SerializeField] private int pair;
        [SerializeField] private string sceneName;
        [SerializeField] private string fileName;
        [SerializeField] private int wikiUnlock1;
        [SerializeField] private int wikiUnlock2;
        [SerializeField] private string scenePath;

        public SceneListItem(bool includeScene, int par, string sceneName, string fileName) {
            this.includeScene = includeScene;
            this.pair = par;
            this.sceneName = sceneName;
            this.fileName = fileName;
        }

        public bool IncludeScene => includeScene;
        public AthmosSoundType AtmosSound => atmosSound;
        public int Par => pair;
        public string Title => sceneName;
        public string FileName => fileName;
        public int WikiUnlock1 => wikiUnlock1;
        public int WikiUnlock2 => wikiUnlock2;
        public string ScenePath => scenePath;
    }
}
