/*
 * Builds the boot, menu and restart scenes in code and registers the catalog's platform list and
 * prefab factories. PreMenuScene creates a camera, the logo intro with its sound, manager objects,
 * and the GameManager's list of five levels with pars and wiki unlock strokes. Menu creates the
 * managers, the camera, a separate UI input handler and one canvas whose panels mostly start
 * inactive. Each panel's buttons are stored in its fields and hooked to its methods, and InGameGui
 * receives every panel. Rect, Btn and Label make the UI pieces.
 */
using System;
using System.Collections.Generic;
using Belbelia;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using VeldeFen.GolfClubWasteland;

/// <summary>
/// The boot, menu and restart scenes, and the catalog's platform and wiki entry prefabs. "Menu" and the
/// levels need no catalog entry: Addressables loads a scene key by its EngineHost scene name.
/// </summary>
public static partial class Scenes
{
    static void RegisterMenuScenes()
    {
        EngineHost.RegisterScene("PreMenuScene", PreMenuScene);
        EngineHost.RegisterScene("Menu", Menu);
        // The Void scene holds only a RestartGame object.
        EngineHost.RegisterScene("Void", () => Add<RestartGame>(Go("RestartGame")));

        // The platform list has one entry, whose prefab key resolves through the factory
        // registered below.
        var platforms = ScriptableObject.CreateInstance<SocialPlatforms>();
        EngineHost.SetField(platforms, "platforms", new List<SocialPlatforms.Platform>
        {
            new SocialPlatforms.Platform { target = SocialPlatformTarget.EpicGames, platformPrefab = new AssetReference("EpicGamesPlatform") }
        });
        Addressables.Register("SocialPlatforms", platforms);
        // The factory builds a new EpicGamesPlatform object each time it is called.
        Addressables.Register("EpicGamesPlatform", (Func<GameObject>)(() => Add<EpicGamesPlatform>(Go("EpicGamesPlatform")).gameObject));
        // The wiki loader in Menu asks for this key through its entryAsset.
        Addressables.Register("WikiEntry", (Func<GameObject>)WikiEntryPrefab);
    }

    static void PreMenuScene()
    {
        // PreMenuScene has its own camera, separate from the one Menu creates.
        Add<Camera>(Go("Main Camera", tag: "MainCamera"));
        var logo = Go("Logo");
        var animator = Add<Animator>(logo);
        // The 4-second clip fires SyncSound at 0.2, 1.2 and 2.2 and AnimFinished at its end; the
        // sound controller below gets three syncPoints, as many as the SyncSound events.
        animator.AddClip("LogoAnimation", 4f, (0.2f, "SyncSound"), (1.2f, "SyncSound"), (2.2f, "SyncSound"), (4f, "AnimFinished"));
        // The sound controller sits apart: its SyncSound(int) would answer the logo's animation events too.
        var sound = Add<IntroAnimSoundCntroller>(Go("IntroSound", logo.transform), ("introSound", "event:/Intro/Logo"), ("syncPoints", new[] { 0, 1000, 2000 }));
        Add<IntroAnimation>(logo, ("animator", animator), ("IntroAnimSoundCntroller", sound));
        // PreLoadScene gets the same animator that plays the logo.
        Add<PreLoadScene>(Go("PreLoadScene"), ("untitledIntroAnimation", animator));
        Add<AchievementManager>(Go("AchievementManager"));
        Add<PlatformInputManager>(Go("PlatformInputManager"));
        Add<WindowsModeSetup>(Go("WindowsModeSetup"));

        // Wiki unlocks: the first text at par + 2 strokes, the second at par; Level_03 has no wiki page.
        string[] titles = { "First Tee", "Dry Lake", "The Dump", "Old Mall", "Last Green" };
        int[] pars = { 3, 4, 4, 5, 5 };
        var levels = new List<SceneListItem>();
        for (var i = 0; i < titles.Length; i++)
        {
            // The name "Level_0" + (i + 1) gives Level_01 to Level_05, the names RegisterLevels
            // uses; this pattern holds only up to nine levels.
            var level = new SceneListItem(true, pars[i], titles[i], "Level_0" + (i + 1));
            // Worked example: First Tee, par 3, gets unlocks of 5 and 3, while The Dump (i = 2)
            // gets 0 and 0.
            var wiki = i == 2 ? 0 : pars[i];
            EngineHost.SetField(level, "wikiUnlock1", wiki > 0 ? wiki + 2 : 0);
            // SetField returns the item, so each item is added after both of its unlocks are set.
            levels.Add(EngineHost.SetField(level, "wikiUnlock2", wiki));
        }
        // GameManager gets the list in title order.
        Add<GameManager>(Go("GameManager"), ("sceneListItems", levels));
    }

    static void Menu()
    {
        // LocalizationManager and CloudSyncManager wake before the wiki that uses them.
        Add<LocalizationManager>(Go("LocalizationManager"));
        Add<CloudSyncManager>(Go("CloudSyncManager"));
        Add<Radio>(Go("Radio"));
        Add<GraphicSettingsManager>(Go("GraphicSettingsManager"));
        Add<DontDestroyCanvas>(Go("DontDestroyCanvas"));
        Add<EventSystem>(Go("EventSystem"));
        // The Camera is added first because CameraController.Awake fetches it and reads its size
        // as the default zoom.
        Add<CameraController>(Add<Camera>(Go("Main Camera", tag: "MainCamera")).gameObject);

        var quarantineGo = Go("QuarantineInputManager");
        // The PlayerInput sits on an inactive child. The manager gets that child's GameObject, and
        // the four UI actions call the manager's methods.
        var playerInput = Add<PlayerInput>(Go("PlayerInputDefault", quarantineGo.transform, false));
        var quarantine = Add<QuarantineInputManager>(quarantineGo, ("playerInputManagerDefault", playerInput.gameObject));
        playerInput.AddActionEvent("UI/Confirm", quarantine.Confirm);
        playerInput.AddActionEvent("UI/Select", quarantine.Select);
        playerInput.AddActionEvent("UI/SecondarySelect", quarantine.SecondarySelect);
        playerInput.AddActionEvent("UI/Cancel", quarantine.Cancel);

        var canvas = Go("Canvas").transform;

        // The title layer: press any key, then the mode choice.
        var menuRoot = Rect("MenuRoot", canvas);
        var pressGo = Go("PressAnyKey", menuRoot);
        var press = Label("PressAnyKeyText", pressGo.transform, "PRESS ANY KEY");
        Add<BlinkingAnyKeyText>(press.gameObject, ("text", press));
        // The demo disclaimer starts inactive.
        var pressAnyKey = Add<PressAnyKeyToContinue>(pressGo, ("pressAnyKey", press),
            ("demoDisclaimer", Label("DemoDisclaimer", pressGo.transform, "DEMO VERSION", false)));
        // The mode panel starts inactive with its three buttons.
        var modes = Go("ChooseGameModePanel", menuRoot, false).transform;
        var gameModePanel = Add<ChooseGameModePanel>(modes.gameObject, ("storyButton", Btn("Story", modes, "STORY")),
            ("challengeButton", Btn("Challenge", modes, "CHALLENGE")), ("ironButton", Btn("Iron", modes, "IRON")));

        var splash = Rect("StorySplash", canvas, false);
        // The splash starts inactive with an empty title.
        var storySplash = Add<StorySplashScreen>(splash.gameObject, ("title", Label("Title", splash)));

        var levelEndGo = Go("LevelEndScreen", canvas, false);
        var holeGo = Go("EndOfHolePanel", levelEndGo.transform, false);
        var h = holeGo.transform;
        // Each button is stored in the panel's fields and also hooked to its handler through
        // onClick.
        Button prev = Btn("Previous", h, "PREVIOUS"), replay = Btn("Replay", h, "REPLAY"), next = Btn("Next", h, "NEXT");
        var hole = Add<EndOfHolePanel>(holeGo, ("previos", prev), ("next", next), ("replay", replay),
            ("score", Label("Score", h)), ("message", Label("Message", h, "HOLE FINISHED")));
        prev.onClick.AddListener(hole.OnPrev);
        replay.onClick.AddListener(hole.OnReplay);
        next.onClick.AddListener(hole.OnNext);
        // The level end screen and its hole panel both start inactive; LevelEndScreen also gets
        // the three buttons in previous, replay, next order.
        var levelEnd = Add<LevelEndScreen>(levelEndGo, ("endOfHolePanel", hole), ("buttons", new[] { prev, replay, next }));

        // The wiki starts closed; the pager sits under a viewport that ActivateHierarchy switches on.
        var wikiGo = Go("WikiPanel", canvas, false);
        var w = wikiGo.transform;
        Button exit = Btn("Exit", w, "BACK"), left = Btn("LeftArrow", w, "<"), right = Btn("RightArrow", w, ">");
        // Content sits under Viewport, and both stay active under the inactive wiki panel.
        var pager = Rect("Content", Go("Viewport", w).transform);
        // The loader pages through entries built from the WikiEntry key, with the dots, the arrows
        // and the exit button.
        var loader = Add<WikiContentLoader>(pager.gameObject, ("exitButtonRect", exit.transform), ("entryAsset", new AssetReference("WikiEntry")),
            ("dots", Add<HorziontalScrollIndicator>(Go("Dots", w))), ("leftArrow", left), ("rightArrow", right), ("exitButton", exit),
            ("navigation", Add<UIPanelNavigation>(wikiGo)), ("WikiPanel", wikiGo));
        var wiki = Add<WikiPanel>(wikiGo, ("content", Add<CanvasGroup>(wikiGo)), ("exitButt", exit), ("wikiContent", loader));
        // Arrow clicks page the loader, and the exit button closes the panel.
        left.onClick.AddListener(loader.SnapToLeft);
        right.onClick.AddListener(loader.SnapToRight);
        exit.onClick.AddListener(wiki.Close);

        // The pause menu starts inactive; its three buttons are made inside the InGameGui call
        // below.
        var pause = Go("PauseMenu", canvas, false).transform;
        Label("Paused", pause, "PAUSED");
        // The splash effect starts inactive and has a 0.5-second clip.
        var splashEffect = Add<Animator>(Go("SplashEffect", canvas, false));
        splashEffect.AddClip("SplashReverseDouble", 0.5f);
        // BlackScreen starts at alpha 0 with blocksRaycasts off, so it neither shows nor stops
        // clicks until changed; the score and notification labels start inactive.
        Add<InGameGui>(canvas.gameObject, ("pressAnyKey", pressAnyKey), ("gameModePanel", gameModePanel), ("storySplash", storySplash),
            ("levelEndScreen", levelEnd), ("wikiPanel", wiki), ("menuRoot", menuRoot), ("pauseMenu", pause.gameObject),
            ("resumeButton", Btn("Resume", pause, "RESUME")), ("restartButton", Btn("Restart", pause, "RESTART")), ("wikiButton", Btn("Wiki", pause, "WIKI")),
            ("scoreText", Label("Score", canvas, "", false)), ("notificationText", Label("Notification", canvas, "", false)),
            ("blackScreen", Add<CanvasGroup>(Go("BlackScreen", canvas), ("alpha", 0f), ("blocksRaycasts", false))), ("splashEffect", splashEffect));
    }

    /// <summary>The wiki page prefab, inactive so that WikiEntry.OnEnable waits for Initialize.</summary>
    static GameObject WikiEntryPrefab()
    {
        var entry = Rect("WikiEntry", null, false);
        // The title, label and text fields are child labels of the entry.
        Add<WikiEntry>(entry.gameObject, ("title", Label("Title", entry)), ("label", Label("Label", entry)), ("textField", Label("Text", entry)));
        return entry.gameObject;
    }

    static RectTransform Rect(string name, Transform parent, bool active = true) => Add<RectTransform>(Go(name, parent, active));

    /// <summary>
    /// A button on a RectTransform, with a child label named "Text".
    /// </summary>
    static Button Btn(string name, Transform parent, string text)
    {
        var button = Add<Button>(Rect(name, parent).gameObject);
        Label("Text", button.transform, text);
        return button;
    }
}
