/*
 * Keeps the player's set of unlocked achievements, saves each one through GamePrefManager, and
 * forwards new unlocks to a social platform component. Awake makes the first instance a persistent
 * singleton and rebuilds the set from saved flags. Start then loads the SocialPlatforms asset
 * through Addressables, looks up the Epic Games entry and instantiates its prefab, whose
 * ISocialPlatform component becomes platform. Gameplay calls TryToTriggerAchievement directly, or
 * calls TryTriggerInHoleAchievements after a hole, which counts par and hole-in-one results from
 * saved scene scores. IsReady lets loaders wait until the platform component exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using VeldeFen.GolfClubWasteland;

public class AchievementManager : MonoBehaviour {
    /// <summary>
    /// Number of holes finished in one stroke that HoleInOneX needs.
    /// </summary>
    private const int _HOLE_IN_ONE_CONST = 3;

    public enum AchievementID {
        FirstHole,
        FirstHazard,
        FirstPar,
        Par5,
        Par10,
        Par15,
        Par20,
        Par25,
        Par29,
        CowsBack,
        SecretBasement,
        ButtonHitBarrels,
        BasketBall,
        BreaksSpines,
        LoveLetter,
        StandingAround,
        HittingTheBar,
        HitAllSigns,
        SquirrelBallHole,
        Slide,
        IronWill,
        HoleInOneX,
        PartyAnimal,
        ArtLover,
        Challenge,
        Story,
        AnimalLover,
        RyderCup,

        /// <summary>
        /// COUNT must stay last, because Awake loops from 0 up to it to load every saved flag.
        /// Saved flags are keyed by member name, so renaming a member loses its saved state, while
        /// reordering members does not.
        /// </summary>
        COUNT
    }

    public static AchievementManager instance;

    List<AchievementID> completedAchievements;

    public SocialPlatformTarget platformTarget = SocialPlatformTarget.Steam;
    public SocialPlatforms achievementsPlatforms;
    /// <summary>
    /// Stays null until SetPlatform stores the instantiated prefab's component; while it is null,
    /// unlocks are only stored locally.
    /// </summary>
    public ISocialPlatform platform;

    private void Awake() {
        completedAchievements = new List<AchievementID>();

        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
            for (int i = 0; i < (int)AchievementID.COUNT; i++) {
                // A saved value of 1 means unlocked, which matches what TryToTriggerAchievement
                // writes; any other value, including the default 0, leaves the achievement locked.
                if (GamePrefManager.GetAchievementID(((AchievementID)i).ToString(), 0) == 1) {
                    completedAchievements.Add((AchievementID)i);
                }
            }
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }

    private void Start() {
        StartCoroutine(Initiate());
    }

    public IEnumerator Initiate() {
        var loadPlatforms = Addressables.LoadAssetAsync<SocialPlatforms>("SocialPlatforms");
        loadPlatforms.Completed += SetAchievementsPlatforms;
        yield return loadPlatforms;

        // The second assignment replaces the first, so the Epic Games entry is looked up below
        // whatever target was set in the inspector.
        platformTarget = SocialPlatformTarget.None;
        platformTarget = SocialPlatformTarget.EpicGames;

        if (platformTarget != SocialPlatformTarget.None) {
            var platform = achievementsPlatforms.GetPlatform(platformTarget);
            if (platform != null && platform.platformPrefab != null) {
                // This local named instance is the Addressables instantiation handle, and it hides
                // the static singleton field inside this block.
                var instance = Addressables.InstantiateAsync(platform.platformPrefab);
                instance.Completed += SetPlatform;
                yield return instance;
            }
        }

        yield return null;
    }

    /// <summary>
    /// True only once the singleton exists and SetPlatform has stored a platform component; if the
    /// prefab fails to instantiate, this stays false.
    /// </summary>
    public static bool IsReady() {
        if (instance == null) {
            return false;
        }

        if (instance.platform == null) {
            return false;
        }

        return true;
    }

    void SetAchievementsPlatforms(AsyncOperationHandle<SocialPlatforms> handle) {
        if (handle.Status == AsyncOperationStatus.Succeeded) {
            achievementsPlatforms = handle.Result;
        }
    }

    void SetPlatform(AsyncOperationHandle<GameObject> handle) {
        if (handle.Status == AsyncOperationStatus.Succeeded) {
            // The prefab's root must carry an ISocialPlatform component. It is reparented under
            // this object so that it survives scene changes along with the persistent manager.
            platform = handle.Result.GetComponent<ISocialPlatform>();
            platform.transform.parent = transform;
        }
        VelnoTro.Log("[AchievementManager] Finish Load!");
    }

    public void TryTriggerInHoleAchievements() {
        TryToTriggerAchievement(AchievementID.FirstHole);

        int completedHoleCount = 0;
        int holeInOneCount = 0;

        // A scene counts toward the par achievements when its saved score is from 1 up to its Par,
        // and as a hole-in-one when the score is exactly 1; a score of 0 counts as not played.
        // Example: on a par 4, a score of 3 counts and a score of 5 does not.
        for (int i = 0; i < GameManager.instance.GetSceneListItems().Count; i++) {
            int sceneScore = GamePrefManager.GetSceneScore(GameManager.instance.GetSceneListItems()[i].FileName);
            if (sceneScore > 0 && sceneScore <= GameManager.instance.GetSceneListItems()[i].Par) {
                completedHoleCount++;
            }

            if (sceneScore == 1) {
                holeInOneCount++;
            }
        }

        if (holeInOneCount >= _HOLE_IN_ONE_CONST) {
            TryToTriggerAchievement(AchievementID.HoleInOneX);
        }

        // Thresholds are nested, so every lower tier is also attempted: 12 completed holes
        // triggers FirstPar, Par5 and Par10. Repeat calls do nothing new, because IDs already held
        // are skipped.
        if (completedHoleCount > 0) {
            TryToTriggerAchievement(AchievementID.FirstPar);
            if (completedHoleCount >= 5) {
                TryToTriggerAchievement(AchievementID.Par5);
                if (completedHoleCount >= 10) {
                    TryToTriggerAchievement(AchievementID.Par10);
                    if (completedHoleCount >= 15) {
                        TryToTriggerAchievement(AchievementID.Par15);
                        if (completedHoleCount >= 20) {
                            TryToTriggerAchievement(AchievementID.Par20);
                            if (completedHoleCount >= 25) {
                                TryToTriggerAchievement(AchievementID.Par25);
                                if (completedHoleCount >= 29) {
                                    TryToTriggerAchievement(AchievementID.Par29);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void TryToTriggerAchievement(AchievementID achID) {
        Debug.Log("[ACHIEVEMENTS]: TRIGGERING ACHIEVEMENT ID " + achID.ToString());
        // The local record and the saved flag are written even when platform is null, so the ID
        // then counts as held, and later calls for it take the else branch without reaching the
        // platform.
        if (!completedAchievements.Contains(achID)) {
            completedAchievements.Add(achID);
            GamePrefManager.SetAchievementID(achID.ToString(), 1);

            if (platform != null) {
                platform.UnlockAchievement(achID);
            }
        }
        else {
            Debug.Log("[ACHIEVEMENTS]: PLAYER ALREADY HAVE THIS ACHIEVEMENT ID " + achID.ToString());
        }
    }

    public bool IsTaskCompleted(AchievementID id) {
        return completedAchievements.Contains(id);
    }

    /// <summary>
    /// Maps a subset of IDs to Play Games constant names; any ID without a case, such as Story or
    /// RyderCup, falls back to the FirstHole constant.
    /// </summary>
    string AndroidConvertToId(AchievementID achiID) {
        switch (achiID) {
            case AchievementID.FirstHole:
                return "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_HOLE";

            case AchievementID.FirstHazard:
                return "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_HAZARD";

            case AchievementID.FirstPar:
                return "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_PAR";

            case AchievementID.Par5:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_5";

            case AchievementID.Par10:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_10";

            case AchievementID.Par15:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_15";

            case AchievementID.Par20:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_20";

            case AchievementID.Par25:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_25";

            case AchievementID.Par29:
                return "PLAY_GAMES_ACHIEVEMENT_ID_PAR_29";

            case AchievementID.BasketBall:
                return "PLAY_GAMES_ACHIEVEMENT_ID_BASKETBALL";

            case AchievementID.BreaksSpines:
                return "PLAY_GAMES_ACHIEVEMENT_ID_BREAKS_SPINES";

            case AchievementID.SecretBasement:
                return "PLAY_GAMES_ACHIEVEMENT_ID_SECRET_BASEMENT";

            case AchievementID.ButtonHitBarrels:
                return "PLAY_GAMES_ACHIEVEMENT_ID_BUTTON_HIT_BARRELS";

            case AchievementID.CowsBack:
                return "PLAY_GAMES_ACHIEVEMENT_ID_COWS_BACK";

            default:
                return "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_HOLE";
        }
    }

    public void OpenAchievements() {
        VeldeFen.Debug.Log.D("OpenAchievements");
    }

    public void ShowAchievements() {
        VeldeFen.Debug.Log.D("SHOW ACHIEVEMENTS");
    }
}
