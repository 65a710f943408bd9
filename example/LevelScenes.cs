/*
 * Builds each level scene in code as a tree under one root object named after the level. The tree
 * holds a flat ground with a pit for the hole, the ball, the golfer with its animations and an
 * input object, then the level's own objects, and last a SceneController wired to the common ones.
 * RegisterLevels passes Level one callback per level. Level registers a builder that runs that
 * callback on a Lvl record and writes the record's collected field values onto the SceneController
 * after its defaults. Box and Zone turn x and y ranges into colliders placed in world coordinates.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Video;
using VeldeFen.GolfClubWasteland.Gameplay.IndividualElementsControllers.SceneEndings;

/// <summary>
/// The five level scenes (loaded additively next to "Menu"): ground boxes with the hole in a pit, the ball,
/// the golfer, the input, the SceneController and each level's own objects. Ground top is y = -3; bounds
/// (-10,-5) to (10,5).
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// G is the ground top and R the ball radius, so y = G + R = -2.8 puts a ball's centre resting
    /// on the ground; the tee, golfer and exit points use the same height.
    /// </summary>
    const float G = -3f, R = 0.2f;

    /// <summary>What a level's own objects need of the common ones.</summary>
    class Lvl
    {
        public Transform root;
        public TheBall ball;
        public ZuckoController golfer;
        /// <summary>
        /// SceneController field values a level adds; Level applies them after the controller's own
        /// settings, so a name given here replaces its default.
        /// </summary>
        public readonly List<(string field, object value)> fields = new List<(string, object)>();
    }

    /// <summary>
    /// Each call gives the tee x, the hole x and the hole width; the callback adds that level's
    /// objects.
    /// </summary>
    static void RegisterLevels()
    {
        Level("Level_01", -6, 3.25f, 2.5f, l =>
        {
            // A solid wall from the pit's right edge (3.25 + 2.5 / 2 = 4.5) to x = 10.5, reaching
            // up to y = 20, above the level bounds.
            Box("Backstop", l.root, 4.5f, 10.5f, -6, 20);
            var hold = Label("HoldHint", l.root, "Press and hold the left button");
            var aim = Label("AimHint", l.root, "Drag to aim, release to shoot", false);
            // The guide gets both hints and the ball; the aim hint starts inactive.
            Add<GuideController>(Go("Guide", l.root), ("holdHint", hold.gameObject), ("aimHint", aim.gameObject), ("ball", l.ball));
            var title = Go("Title", l.root, x: -6, y: 2);
            Add<SpriteRenderer>(title);
            l.fields.Add(("objectToHide", title));
            // Both exit points lie outside the x bounds of -10 to 10, at x = 12 and x = -12.
            l.fields.Add(("zuckoExitPoint", Go("ExitPoint", l.root, x: 12, y: G + R).transform));
            l.fields.Add(("zuckoExitPointIronReset", Go("ExitPointIron", l.root, x: -12, y: G + R).transform));
        });
        Level("Level_02", -7, 7.5f, 0.8f, l =>
        {
            // The sand box runs from y = -3.5 up to the ground top, so its surface is flush with
            // the ground; passing it through fields replaces the SceneController's empty
            // sandSurfaces.
            l.fields.Add(("sandSurfaces", new Collider2D[] { Box("Sand", l.root, -4, -1, -3.5f, G) }));
            // MeditateZone covers x = -4.5 to -0.5, over the whole sand strip.
            Zone(l, "MeditateZone", -4.5f, -0.5f, AchievementManager.AchievementID.StandingAround, false);
            var fire = Box("Fire", l.root, 0.5f, 2, G, G + 0.6f, true).gameObject;
            // The tag marks the fire's sprite as an effect that
            // GraphicSettingsManager.SetUpLevelGraphics turns off when reduced effects are on.
            fire.tag = "GraphicEffect";
            Add<SpriteRenderer>(fire);
            Add<FireHazard>(fire);
            // A trigger strip 0.3 high on the ground from x = 3 to 4.5.
            Add<InstantHazard>(Box("Water", l.root, 3, 4.5f, G, G + 0.3f, true).gameObject);
        });
        Level("Level_03", -7, 7.5f, 0.8f, l =>
        {
            // The chained result is used below both as the cow's animation component and as the
            // parent transform for its areas.
            var cow = Add<SkeletonAnimation>(Go("Cow", l.root, x: -1, y: -2)).AddAnimation("idle", 2, (1f, "EAR"))
                .AddAnimation("eat", 1, (0.5f, "eat")).AddAnimation("tail_hit", 1, (0.5f, "hit"));
            // Boxes parented to the cow still take world coordinates, because Go sets the position
            // after SetParent.
            Add<CowHazard>(cow.gameObject, ("skeletonAnimation", cow), ("idleAnimationName", "idle"), ("eatBallAnimationName", "eat"),
                ("eatBallArea", Box("EatArea", cow.transform, -2.6f, -1.6f, G, G + 0.8f, true)));
            Add<CowTail>(Go("CowTail", cow.transform, x: 0.1f, y: -2.5f), ("skeletonAnimation", cow), ("idleAnimationName", "idle"),
                ("tailHitAnimationName", "tail_hit"), ("tailHitArea", Box("TailArea", cow.transform, -0.4f, 0.6f, G, G + 0.8f, true)),
                ("startBallHitPosition", Go("HitFrom", cow.transform, x: 0.6f, y: -2.6f).transform));
            // The two walls leave a 1.6-wide gap from x = 3 to 4.6 that CatchArea fills;
            // BallCatcher checks whether the ball's bounds centre lies in it.
            Box("BasketLeft", l.root, 2.8f, 3, G, G + 0.8f);
            Box("BasketRight", l.root, 4.6f, 4.8f, G, G + 0.8f);
            Add<BallCatcher>(Go("Basket", l.root, x: 3.8f, y: -2.6f), ("catchArea", Box("CatchArea", l.root, 3, 4.6f, G, G + 0.8f, true)),
                ("standPoint", Go("StandPoint", l.root, x: 2.4f, y: G + R).transform));
            // The walk-out exit is at x = 12, outside the right bound.
            var walkOut = Add<WalkOutOfCourse>(Go("WalkOut", l.root), ("exitPoint", Go("WalkOutExit", l.root, x: 12, y: G + R).transform));
            l.fields.Add(("walkOutOfCourse", walkOut));
            l.fields.Add(("radioInterfirence", true));
        });
        Level("Level_04", -7, 7.5f, 0.8f, l =>
        {
            var signs = new List<SaleSign>();
            // Two trigger signs centred at x = -5 and -3.5, each 0.6 wide and 1.2 high, standing
            // on the ground.
            foreach (var x in new[] { -5f, -3.5f }) signs.Add(Add<SaleSign>(Box("SaleSign", l.root, x - 0.3f, x + 0.3f, G, G + 1.2f, true).gameObject));
            Add<HitSignsAchievement>(Go("Signs", l.root), ("signList", signs));
            // A solid bar 2 wide at y = 2 to 2.2.
            Add<HitBarAchievement>(Box("Bar", l.root, -1, 1, 2, 2.2f).gameObject, ("ball", l.ball));
            // A thin trigger at y = -0.6 to -0.4, beside a solid post that rises from the ground
            // to y = -0.2 at x = 3.3 to 3.5.
            var hoop = Box("Hoop", l.root, 2.2f, 3.2f, -0.6f, -0.4f, true).gameObject;
            Box("HoopPost", l.root, 3.3f, 3.5f, G, -0.2f);
            Add<BasketaballAchievement>(hoop, ("ball", l.ball), ("skeletonAnimation", Add<SkeletonAnimation>(hoop).AddAnimation("fireball", 1)),
                ("fireball", "fireball"));
            Zone(l, "DanceZone", -2, 2, AchievementManager.AchievementID.PartyAnimal, true);
        });
        Level("Level_05", -7, 6, 0.8f, l =>
        {
            var panes = new List<GlassController>();
            // Solid panes 0.2 wide centred at x = -3 and 1, from the ground up to y = -1.
            foreach (var x in new[] { -3f, 1f }) panes.Add(Add<GlassController>(Box("Glass", l.root, x - 0.1f, x + 0.1f, G, -1).gameObject));
            Add<SpineBreakAchievement>(Go("Panes", l.root), ("spineList", panes), ("ball", l.ball));
            // The video canvas starts inactive, and its CanvasGroup starts at alpha 0.
            var screen = Go("VideoCanvas", l.root, false);
            var video = Add<VideoPlayerUtility>(screen, ("videoPlayer", Add<VideoPlayer>(screen)), ("audioSource", Add<AudioSource>(screen)),
                ("canvasGroup", Add<CanvasGroup>(screen, ("alpha", 0f))), ("videoClips", new[] { new VideoClip("ending", 90, 30) }), ("videoName", "ending"));
            // The cinematic plays through the VideoPlayerUtility under the same video name.
            l.fields.Add(("cinematic", Add<CinematicPlayer>(Go("Cinematic", l.root), ("videoPlayer", video), ("videoName", "ending"))));
        });
    }

    /// <summary>A level: tee at x = tee, the hole a pit (0.8 deep) at x = hole; own adds the level's objects.</summary>
    static void Level(string name, float tee, float hole, float width, Action<Lvl> own)
    {
        // The scene key is registered with the scene's own name as its value.
        Addressables.Register(name, name);
        // The builder runs on each load and makes a fresh hierarchy and Lvl.
        EngineHost.RegisterScene(name, () =>
        {
            var l = new Lvl { root = Go(name).transform };
            var r = l.root;
            // For Level_02 (hole 7.5, width 0.8): h0 = 7.1 and h1 = 7.9, so ground covers x =
            // -10.5 to 7.1 and 7.9 to 10.5.
            float h0 = hole - width / 2, h1 = hole + width / 2;
            Box("Ground", r, -10.5f, h0, -6, G);
            Box("Ground", r, h1, 10.5f, -6, G);
            // The pit floor's top is G - 0.8 = -3.8; the hole trigger, centred at y = -3 - 0.45
            // with height 0.7, spans -3.8 to -3.1, from the floor up to just under the mouth.
            Box("HoleFloor", r, h0, h1, -6, G - 0.8f);
            // The hole's transform is its mouth (lucky and unlucky distances); the trigger fills the pit below it.
            var holeCollider = Add<BoxCollider2D>(Go("Hole", r, x: hole, y: G), ("size", new Vector2(width, 0.7f)), ("offset", new Vector2(0, -0.45f)), ("isTrigger", true));

            var ballGo = Go("Ball", r, tag: "Ball", x: tee, y: G + R);
            Add<SpriteRenderer>(ballGo);
            // The explosion is an inactive child of the ball, handed to TheBall together with the
            // hole trigger.
            var explosion = Go("Explosion", ballGo.transform, false);
            Add<SpriteRenderer>(explosion);
            // The collider's radius R equals the ball's height above the ground top.
            var ballCollider = Add<CircleCollider2D>(ballGo, ("radius", R));
            l.ball = Add<TheBall>(ballGo, ("hole", holeCollider), ("explosion", explosion));

            var golferGo = Go("Golfer", r, x: tee, y: G + R);
            Add<ZuckoSoundController>(golferGo, ("flight", "event:/Props/Ball_Flight"), ("flightParam", "Landing"));
            var spine = Add<SkeletonAnimation>(golferGo).AddAnimation("idle", 2).AddAnimation("aim", 1).AddAnimation("swing", 0.6f)
                .AddAnimation("walk", 0.8f).AddAnimation("meditate", 3).AddAnimation("dance", 2).AddAnimation("iron_answer", 4);
            // These extra golfer animations all take 1.5.
            foreach (var a in new[] { "happy", "angry", "eh", "angry_slap", "scratch", "look_around", "stretch", "tap_legs" }) spine.AddAnimation(a, 1.5f);
            l.golfer = Add<ZuckoController>(golferGo, ("ball", l.ball));

            var inputGo = Go("InputManager", r);
            // A new action asset is made on each load, with Gameplay as the default map.
            var actions = ScriptableObject.CreateInstance<InputActionAsset>();
            var gameplay = actions.AddActionMap("Gameplay");
            gameplay.AddAction("Shoot", InputActionType.Button, "/<Gamepad>/buttonSouth");
            gameplay.AddAction("CenterCamera", InputActionType.Button, "/<Gamepad>/rightStickPress");
            gameplay.AddAction("Pause", InputActionType.Button, "/<Gamepad>/start");
            var ui = actions.AddActionMap("UI");
            ui.AddAction("Confirm", InputActionType.Button, "/<Gamepad>/buttonSouth");
            ui.AddAction("Cancel", InputActionType.Button, "/<Gamepad>/buttonEast");
            var playerInput = Add<PlayerInput>(inputGo, ("defaultActionMap", "Gameplay"));
            playerInput.actions = actions;
            var input = Add<InputManager>(inputGo, ("forceTouchControls", ForceTouchControls));
            // Each InputManager handler is attached to PlayerInput by its "Map/Action" path.
            foreach (var (action, handler) in new (string, Action<InputAction.CallbackContext>)[] {
                ("Gameplay/Aim", input.Aim), ("Gameplay/Shoot", input.Shoot), ("Gameplay/Zoom", input.Zoom), ("Gameplay/Move", input.Move),
                ("Gameplay/CenterCamera", input.CenterCamera), ("Gameplay/Pause", input.Pause), ("UI/Confirm", input.Confirm),
                ("UI/Select", input.Select), ("UI/SecondarySelect", input.SecondarySelect), ("UI/Cancel", input.Cancel) })
                playerInput.AddActionEvent(action, handler);

            // Runs once the ball and golfer exist, since level objects such as Zone read l.ball
            // and l.golfer. It also runs before the SceneController is made, so l.fields is
            // complete when it is applied.
            own(l);
            // The Tee object gives the initial ball position at the tee x; the corner objects give
            // the bounds -10 to 10 and -5 to 5.
            var controller = Add<SceneController>(Go("SceneController", r), ("initialBallPosition", Go("Tee", r, x: tee, y: G + R)),
                ("setInitialBallPosition", true), ("lowerLeftCornerLimit", Go("LowerLeft", r, x: -10, y: -5).transform),
                ("upperRightCornerLimit", Go("UpperRight", r, x: 10, y: 5).transform), ("sandSurfaces", new Collider2D[0]),
                ("ball", l.ball), ("ballCollider", ballCollider), ("holeCollider", holeCollider), ("player", l.golfer));
            // Applied after Add sets the defaults, so Level_02's sandSurfaces replaces the empty
            // array.
            foreach (var (field, value) in l.fields) EngineHost.SetField(controller, field, value);
        });
    }

    /// <summary>A static (or trigger) box collider filling x0..x1, y0..y1.</summary>
    static BoxCollider2D Box(string name, Transform parent, float x0, float x1, float y0, float y1, bool trigger = false)
    {
        // Centre and size come from the ranges: Ground from -10.5 to 2 and -6 to -3 becomes a 12.5
        // by 3 box centred at (-4.25, -4.5).
        return Add<BoxCollider2D>(Go(name, parent, x: (x0 + x1) / 2, y: (y0 + y1) / 2), ("size", new Vector2(x1 - x0, y1 - y0)), ("isTrigger", trigger));
    }

    /// <summary>An idle zone (trigger) over x0..x1 above the ground.</summary>
    static void Zone(Lvl l, string name, float x0, float x1, AchievementManager.AchievementID id, bool dance)
    {
        // A trigger from the ground top up 3 units, y = -3 to 0.
        var box = Box(name, l.root, x0, x1, G, G + 3, true);
        Add<IdleInZoneAchievement>(box.gameObject, ("zucko", l.golfer), ("boxCollider2D", box), ("achievementID", id), ("isDance", dance));
    }
}
