/*
 * Runs one golf hole. It wires callbacks into the ball and into every hazard and control object
 * found in the scene, and tracks a three-state controller: IDLE, BALL_MOVING and PAUSED_MOVING.
 * When the ball stops, the outcome is checked in this order: holed, out of bounds, delayed hazard,
 * control object, or else an ordinary finished stroke that walks the player to the ball and
 * re-enables shooting. Hazards rewind the ball and charge a stroke. Reaching par with smart balls
 * ends in an exploding-ball reset, and in iron mode that reset also wipes all progress. Holing out
 * reports the score, then shows an end screen or leaves by cinematic, walk-out or exit point
 * before loading the next level.
 */
using VeldeFen.Debug;
using VeldeFen.GolfClubWasteland;
using VeldeFen.GolfClubWasteland.Commons;
using VeldeFen.GolfClubWasteland.Gameplay.IndividualElementsControllers.SceneEndings;
using Belbelia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// World-unit margin used only by the per-frame IsOutOfBounds check. A moving ball must pass
    /// one unit beyond a side or the bottom limit, while a stopped ball counts as out at the limit
    /// itself.
    /// </summary>
    private const int CAMERA_BOUNDS_OFFSET = 1;
    private const float PLAYER_HOLE_DISTANCE_TRIGGER_LUCKY = 12.5f; // distance between player and hole on ball start to trigger lucky cheer
    private const float PLAYER_HOLE_DISTANCE_TRIGGER_UN_LUCKY = 1.3f; // distance between player and hole on ball start to trigger un lucky cheer and set zucko blue
    private const float EXTRA_CLOSE_UNLUCKY_DISTANCE = 0.5f; // distance between player and hole on ball start to trigger un lucky extra close
    private const float BALL_HOLE_DISTANCE_TRIGGER_UN_LUCKY = 0.5f; // distance between ball start position and hole start to trigger un lucky cheer and set zucko blue
    private const int ZUCKO_ANGRY_COUNT = 2;// amount of reseted shots + done shots sum before zucko chears angry

    [SerializeField]
    public ColorConsts.MenuColor menuColor;
    [SerializeField]
    private GameObject initialBallPosition;
    [SerializeField]
    private bool setInitialBallPosition;

    // bounds and colliders
    [Header("Bounds And Colliders")]
    [SerializeField]
    private Transform lowerLeftCornerLimit;
    [SerializeField]
    private Transform upperRightCornerLimit;
    [SerializeField]
    private Collider2D[] hazards;
    [SerializeField]
    private Collider2D[] sandSurfaces;
    [SerializeField]
    private InstantHazard[] instantHazards;
    [SerializeField]
    private DelayedHazard[] delayedHazards;
    [SerializeField]
    private ControlObjectFinished[] controlToIdleObjects;
    [SerializeField]
    private ControlObjectResume[] controlToResumeObjects;
    [SerializeField]
    private ResetableGameObject[] resetableGameObjects;

    // controlled objects
    [Header("Controlled objects")]
    [SerializeField]
    private TheBall ball;
    [SerializeField]
    private Collider2D ballCollider;
    [SerializeField]
    private Collider2D holeCollider;
    [SerializeField]
    private ZuckoController player;
    [SerializeField]
    private EndOfHolePanel endOfHolePanel;
    [SerializeField]
    private Transform zuckoExitPoint;
    [SerializeField]
    private bool radioInterfirence;
    [SerializeField]
    private Transform zuckoExitPointIronReset;
    [SerializeField]
    private GameObject objectToHide;

    [Header("Scene Finish")]
    [SerializeField]
    private WalkOutOfCourse walkOutOfCourse;
    [SerializeField]
    private CinematicPlayer cinematic;

    /// <summary>
    /// Counts near-miss strokes in DecideIsUnLucky. The second one reports unlucky and resets the
    /// count to 0.
    /// </summary>
    int zuckoAngryCounter = 0;

    CameraController cameraController;
    /// <summary>
    /// IDLE waits for a shot, BALL_MOVING is a live shot, and PAUSED_MOVING covers hazards, control
    /// objects and the walk to the ball.
    /// </summary>
    private ControllerStates controlState;
    /// <summary>
    /// Strokes in the current attempt. ResetLevel sets it back to 0, and InHole adds the final
    /// stroke.
    /// </summary>
    private int numberOfStrikes;
    private InputManager inputManager;
    private bool hasWalkoutCourse;
    private bool hasCinematic;
    private bool hasObjectToHide;

    /// <summary>
    /// Set in InHole and consumed by ShowWikiMessageIfNecessary, so the notification appears at
    /// most once per hole.
    /// </summary>
    private bool shouldShowWikiMessage;

    public static event Action BallInHole;

    public Vector3 LowerLeftLimit
    {
        get
        {
            return lowerLeftCornerLimit.position;
        }
    }

    public Vector3 UpperRightLimit
    {
        get
        {
            return upperRightCornerLimit.position;
        }
    }

    void Awake()
    {
        // Static event. The handler is removed in OnDestroy so a destroyed controller is not left
        // subscribed.
        InGameGui.MenuSwitch += MenuSwitch;

        controlState = ControllerStates.IDLE;

        // plug back ball shot start callback
        ball.onShotCallback += BallStartMoving;
        // plug back ball shot stoped moving callback
        ball.onStopCallback = OnBallStoppedMoving;

        inputManager = FindObjectOfType<InputManager>();
        cameraController = FindObjectOfType<CameraController>();


        if (setInitialBallPosition && initialBallPosition != null)
        {
            ball.transform.position = initialBallPosition.transform.position;
            player.transform.position = initialBallPosition.transform.position;
        }
            

        // Replaces the inspector-filled arrays with every matching object in the scene; Update and
        // the stop checks rely on these arrays.
        InitializeActiveSceneObjects();

        // generated virtual exit point if no assigned one
        if (zuckoExitPoint == null)
        {
            zuckoExitPoint = new GameObject("VirtualZuckoExitPoint").transform;
            // Example: lower-left (0,0) and upper-right (20,10) give delta (10,5), so the exit
            // point lands at (30,5). That is half a width right of the right edge and half a
            // height below the top.
            var delta = (upperRightCornerLimit.position - lowerLeftCornerLimit.position) / 2;
            zuckoExitPoint.position = upperRightCornerLimit.position + delta.x * Vector3.right - Vector3.up * delta.y;
        }

        // generated virtual exit point if no assigned one
        if (zuckoExitPointIronReset == null)
        {
            zuckoExitPointIronReset = new GameObject("VirtualZuckoExitPointIronReset").transform;
            var delta = (upperRightCornerLimit.position - lowerLeftCornerLimit.position) / 2;
            // With the same limits this gives (-10,5), half a width left of the left edge, for the
            // iron-mode walk-off.
            zuckoExitPointIronReset.position = new Vector2(lowerLeftCornerLimit.position.x - delta.x, upperRightCornerLimit.position.y - delta.y);
        }

        if (InGameGui.instance != null)
        {
            InGameGui.instance.UpdateScore(numberOfStrikes);
        }
    }

    private void OnDestroy()
    {
        InGameGui.MenuSwitch -= MenuSwitch;
    }

    private void MenuSwitch(bool opened)
    {
        // Opening the menu sets timeScale to 0, which also freezes every WaitForSeconds in this
        // class.
        Time.timeScale = opened ? 0 : 1;
    }

    private void Start()
    {
        hasWalkoutCourse = walkOutOfCourse != null;
        hasCinematic = cinematic != null;
        hasObjectToHide = objectToHide != null;
        // An already finished level starts the camera at the ball start; otherwise it starts at
        // the hole so it can pan across the course.
        if (GameManager.instance != null && GameManager.instance.IsAlreadyFinishedCurrentLevel())
        {
            cameraController.InitializeStartingPositionsAlreadyFinished(initialBallPosition.transform.position);
        }
        else
        {
            cameraController.InitializeStartingPositions(holeCollider.gameObject.transform.position);
        }
    }

    public void StartLevel(Action<float> menuCameraOffset, Action menuSwitchFinished, Action finished)
    {
        // Both branches call finished and hide objectToHide. Only an unfinished level adds the pan
        // before control is handed over.
        cameraController.MenuSwitchCamera(menuCameraOffset, () =>
        {
            // callback on camera animation sequence finished
            // hide menu, show score notification
            menuSwitchFinished();
            if (GameManager.instance != null && GameManager.instance.IsAlreadyFinishedCurrentLevel())
            {
                finished();
                if (hasObjectToHide)
                {
                    objectToHide.SetActive(false);
                }
                return;
            }
            cameraController.PanCamOnScene(() =>
            {
                // callback on pan sequence finished
                // give input control
                finished();
                if (hasObjectToHide)
                {
                    objectToHide.SetActive(false);
                }
            });
        });

        // A flagged level cuts the radio signal; otherwise a previously lost signal is restored.
        if (radioInterfirence)
        {
            Radio.instance.SignalLost();
        }
        else if (Radio.instance.ConnectionLost)
        {
            Radio.instance.SignalEstablished();
        }

        GraphicSettingsManager.instance.SetUpLevelGraphics();
    }

    void ResetLevel()
    {
        // Resettable objects are restored before the ball, player, camera and input.
        foreach (var resetableObject in resetableGameObjects)
        {
            resetableObject.ResetState();
        }

        // set ball position at start
        ball.ResetToStart();
        ball.transform.position = initialBallPosition.transform.position;
        player.transform.position = initialBallPosition.transform.position;
        ball.SetSurface(SurfaceType.Normal);
        player.ResetState();
        cameraController.ResetCameraState();
        inputManager.EnableInput();
        inputManager.EnableShotInput();
        numberOfStrikes = 0;
        InGameGui.instance.UpdateScore(numberOfStrikes);
        InGameGui.instance.ShowIngameScore();
        controlState = ControllerStates.IDLE;
    }

    void InitializeActiveSceneObjects()
    {
        // Instant hazards get both a trigger callback and an occurrence callback; delayed hazards
        // only get the occurrence callback.
        instantHazards = FindObjectsOfType<InstantHazard>();
        for (int i = 0; i < instantHazards.Length; i++)
        {
            instantHazards[i].SetCallbacks(OnInstantHazardTriggered, HazardOccured);
        }

        delayedHazards = FindObjectsOfType<DelayedHazard>();
        for (int i = 0; i < delayedHazards.Length; i++)
        {
            delayedHazards[i].SetCallbacks(HazardOccured);
        }

        controlToIdleObjects = FindObjectsOfType<ControlObjectFinished>();
        for (int i = 0; i < controlToIdleObjects.Length; i++)
        {
            controlToIdleObjects[i].SetCallbacks(FinishStrikeAfterControl);
        }

        controlToResumeObjects = FindObjectsOfType<ControlObjectResume>();
        for (int i = 0; i < controlToResumeObjects.Length; i++)
        {
            // Resume objects restart the shot through BallStartMoving, which accepts
            // PAUSED_MOVING.
            controlToResumeObjects[i].SetCallbacks(BallStartMoving);
        }

        resetableGameObjects = FindObjectsOfType<ResetableGameObject>();
    }

    void Update()
    {
        // check if out of bounds
        if (IsOutOfBounds())
        {
            controlState = ControllerStates.PAUSED_MOVING;
            HazardOccured();
        }
    }

    void OnInstantHazardTriggered(InstantHazard hazard)
    {
        // Ignored unless a shot is live, so a hazard cannot fire while idle or already paused.
        if (controlState == ControllerStates.BALL_MOVING)
        {
            controlState = ControllerStates.PAUSED_MOVING;
            hazard.ExecuteHazard();
        }
    }

    void HazardOccured()
    {
        // Only accepted in PAUSED_MOVING; every caller sets that state before calling.
        if (controlState == ControllerStates.PAUSED_MOVING)
        {
            TriggerAchievement(AchievementManager.AchievementID.FirstHazard);
            ResetStrikeWhenHazardOccured();
        }
        else
        {
            Log.E("BallStartMoving STATE WAS NOT PAUSED_MOVING");
        }
    }

    void ResetStrikeWhenHazardOccured()
    {
        // The ball is rewound at once. The stroke is charged only after the camera has returned.
        ball.ResetToLast();
        player.HazardOccured();
        cameraController.ReturnToBestPosition(() =>
        {
            // Iron mode charges the stroke and starts the explosion with progress wipe. Otherwise
            // StrikeFinished charges it without walking the player, and the reverse splash plays
            // only if the par limit was not hit.
            if (GamePrefManager.IsIronModeSelected())
            {
                numberOfStrikes++;
                InGameGui.instance.UpdateScore(numberOfStrikes);
                StartCoroutine(ExplodeAndReset(true, true));
            }
            else if (StrikeFinished(false))
            {
                InGameGui.instance.PlaySplashReverseDouble(ball.transform.position);
            }
        });
    }

    private bool DelayedHazardTriggered()
    {
        // The first triggered hazard wins, and true tells the stop handler to skip the control
        // objects.
        for (int i = 0; i < delayedHazards.Length; i++)
        {
            if (delayedHazards[i].IsHazardTriggered(ballCollider, ball.transform.position))
            {
                controlState = ControllerStates.PAUSED_MOVING;
                delayedHazards[i].ExecuteHazard(player, ball);
                return true;
            }
        }
        return false;
    }

    private bool ControlObjectTriggered()
    {
        // Resume objects are checked before idle-control objects, and the first match wins.
        for (int i = 0; i < controlToResumeObjects.Length; i++)
        {
            if (controlToResumeObjects[i].IsControlObjectTriggered(ballCollider, ball.transform.position))
            {
                controlState = ControllerStates.PAUSED_MOVING;
                controlToResumeObjects[i].ExecuteControl(ball);
                return true;
            }
        }

        for (int i = 0; i < controlToIdleObjects.Length; i++)
        {
            if (controlToIdleObjects[i].IsControlObjectTriggered(ballCollider))
            {
                controlState = ControllerStates.PAUSED_MOVING;
                controlToIdleObjects[i].ExecuteControl();
                return true;
            }
        }
        return false;
    }

    private void BallStartMoving()
    {
        // IDLE means a new shot; PAUSED_MOVING means a control object resumed the ball.
        if (controlState == ControllerStates.IDLE || controlState == ControllerStates.PAUSED_MOVING)
        {
            controlState = ControllerStates.BALL_MOVING;
        }
        else
        {
            Log.E("BallStartMoving STATE WAS NOT IDLE");
        }
    }

    private void FinishStrikeAfterControl()
    {
        if (controlState == ControllerStates.PAUSED_MOVING)
        {
            StrikeFinished(false);
        }
        else
        {
            Log.E("BallStartMoving STATE WAS NOT PAUSED_MOVING it was " + controlState.ToString());
        }
    }

    private void OnBallStoppedMoving()
    {
        // Holing takes priority, so a ball in the hole is never treated as out of bounds or
        // hazarded.
        if (CheckIfBallInCurrentHole())
        {
            InHole();
        }
        else if (IsOutOfBoundsNoOffset())
        {
            controlState = ControllerStates.PAUSED_MOVING;
            HazardOccured();
        }
        else if (!DelayedHazardTriggered() && !ControlObjectTriggered())
        {
            StrikeFinished(true);
        }
    }

    private bool ChallengeLimitReached()
    {
        // Example: with par 4 and smart balls, StrikeFinished has already raised the count to 4 on
        // the fourth stroke, so the limit trips on that stroke.
        return GamePrefManager.AreSmartBallsSelected() && numberOfStrikes >= GameManager.instance.GetCurrentLevel().Par;
    }

    public void ResetLevelFromUI()
    {
        StartCoroutine(ResetLevelInternal());
        // The coroutine resets the counter only after its waits, so this report still sees the
        // pre-reset stroke count.
        AnayliticManager.ReportLevelReset(GameManager.instance.GetCurrentLevel().Title, numberOfStrikes);

    }

    public void ResetLevelFast()
    {
        StartCoroutine(ResetLevelInternalFast());
        AnayliticManager.ReportLevelReset(GameManager.instance.GetCurrentLevel().Title, numberOfStrikes);

    }

    private IEnumerator ExplodeAndReset(bool ironMode, bool isFromHazard = false)
    {
        InGameGui.instance.DisablePause();
        if (ironMode)
        {
            // Iron mode clears saved progress for every level and pushes that to the cloud.
            GamePrefManager.ResetGameProgress(GameManager.Levels.Select(p => p.FileName).ToList());
            CloudSyncManager.instance.SetAllLevelsToCloud();
        }
        string extraInfo = isFromHazard ? "message_self_destruct_after_hazard" : "message_self_destruct";
        var text = LocalizationManager.instance.GetLocalizedValue(extraInfo);
        InGameGui.instance.ShowNotification(text, 2f);
        // Random.value lies in [0,1], so the slap plays about three times in four.
        if (UnityEngine.Random.value > 0.25f)
        {
            player.AngrySlap();
        }
        // Timeline: 2 s of notification, the explode sound, 1 s, then the ball hides and explodes,
        // then 1.3 s.
        yield return new WaitForSeconds(2);
        ball.PlayExplodeSound();
        yield return new WaitForSeconds(1);
        ball.HideBall();
        ball.TriggerExplosion();
        yield return new WaitForSeconds(1.3f);
        ball.DisableExplosion();
        if (ironMode)
        {
            // Iron mode walks the player off to the left exit point and, 2 s later, resets the
            // whole game instead of the level.
            player.MoveZuckoTo(zuckoExitPointIronReset.position, null, null, false);
            yield return new WaitForSeconds(2);
            ResetAfterWalkoutIronMode();
        }
        else
        {
            StartCoroutine(ResetLevelInternal());
        }
    }

    private IEnumerator ResetLevelInternal()
    {
        InGameGui.instance.DisablePause();
        // Pause stays disabled from here until the fade back in ends, so the menu cannot interrupt
        // the reset.
        player.MoveZuckoTo(initialBallPosition.transform.position, null, null, false);
        yield return new WaitForSeconds(2);
        yield return InGameGui.instance.FadeToBlack(1f);
        ResetLevel();
        ball.ShowBall();
        yield return new WaitForSeconds(0.2f);
        yield return InGameGui.instance.FadeOutFromBlack(1f);
        InGameGui.instance.EnablePause();
    }

    private IEnumerator ResetLevelInternalFast()
    {
        InGameGui.instance.DisablePause();
        // Same as ResetLevelInternal but without the 2 s walk wait, and with half-second fades.
        player.MoveZuckoTo(initialBallPosition.transform.position, null, null, false);
        yield return InGameGui.instance.FadeToBlack(0.5f);
        ResetLevel();
        ball.ShowBall();
        yield return InGameGui.instance.FadeOutFromBlack(0.5f);
        InGameGui.instance.EnablePause();
    }

    private void ResetAfterWalkoutIronMode()
    {
        Radio.instance.StopRadio();
        DontDestroyCanvas.ResetingGame();
    }

    private bool StrikeFinished(bool moveZuckoToBall)
    {
        // The stroke is counted before the limit check, so the par-th stroke itself triggers the
        // explosion.
        numberOfStrikes++;
        InGameGui.instance.UpdateScore(numberOfStrikes);
        if (ChallengeLimitReached())
        {
            if (GamePrefManager.IsIronModeSelected())
            {
                StartCoroutine(ExplodeAndReset(true));
            }
            else
            {
                StartCoroutine(ExplodeAndReset(false));
            }
            // False tells the hazard path not to play the splash.
            return false;
        }
        ball.SetSurface(CheckSurface());

        cameraController.StopFollowing();

        inputManager.EnableInput();
        // When the player must walk to the ball, shot input stays off until the walk callback
        // re-enables it and returns to IDLE.
        inputManager.EnableShotInput(!moveZuckoToBall);
        if (moveZuckoToBall)
        {
            controlState = ControllerStates.PAUSED_MOVING;
            var isUnlucky = DecideIsUnLucky();
            bool isExtraCloseUnlucky = false;
            if (isUnlucky)
            {
                isExtraCloseUnlucky = IsExtraCloseUnlucky();
            }
            player.MoveToBall(ball.transform.position, () =>
            {
                controlState = ControllerStates.IDLE;
                inputManager.EnableShotInput();
            }, null, isUnlucky, isExtraCloseUnlucky, ball.isLuckyShot);
        }
        else
        {
            controlState = ControllerStates.IDLE;
        }
        return true;
    }

    SurfaceType CheckSurface()
    {
        // The first sand collider the ball touches makes the surface sand; otherwise it is normal.
        for (int i = 0; i < sandSurfaces.Length; ++i)
        {
            var surface = sandSurfaces[i];
            if (ballCollider.IsTouching(surface))
            {
                return SurfaceType.Sand;
            }
        }
        return SurfaceType.Normal;
    }

    enum ControllerStates
    {
        IDLE,
        BALL_MOVING,
        PAUSED_MOVING
    }

    bool IsOutOfBounds()
    {
        var ballPoint = ball.transform.position;
        // The top edge is not checked, and a ball resting outside is not flagged because isMoving
        // is required.
        return (ballPoint.x > upperRightCornerLimit.position.x + CAMERA_BOUNDS_OFFSET || ballPoint.x < lowerLeftCornerLimit.position.x - CAMERA_BOUNDS_OFFSET ||
            ballPoint.y < lowerLeftCornerLimit.position.y - CAMERA_BOUNDS_OFFSET) && ball.isMoving;
    }

    bool IsOutOfBoundsNoOffset()
    {
        var ballPoint = ball.transform.position;
        return ballPoint.x > upperRightCornerLimit.position.x || ballPoint.x < lowerLeftCornerLimit.position.x ||
            ballPoint.y < lowerLeftCornerLimit.position.y;
    }

    bool CheckIfBallInCurrentHole()
    {
        return ballCollider.IsTouching(holeCollider);
    }

    void InHole()
    {
        // The holing stroke is counted here rather than through StrikeFinished, so the par limit
        // never blocks a hole-in.
        numberOfStrikes++;
        BallInHole?.Invoke();
        AnayliticManager.ReportLevelEnd(GameManager.instance.GetCurrentLevel().Title, numberOfStrikes);

        // Decided now and shown later by whichever end path calls ShowWikiMessageIfNecessary.
        shouldShowWikiMessage = GameManager.instance.IsNewWikiUnlocked(numberOfStrikes);

        GameManager.instance.TryToWriteScore(numberOfStrikes, false);
        // Smart balls show the level-end screen first; otherwise the hole moves straight on. In
        // both cases a lucky animation plays before either.
        if (GamePrefManager.AreSmartBallsSelected())
        {
            if (DecideIsLucky())
            {
                player.ExecuteLuckyShotAnimation(ShowLevelEndScreen);
            }
            else
            {
                ShowLevelEndScreen();
            }
        }
        else
        {
            if (DecideIsLucky())
            {
                player.ExecuteLuckyShotAnimation(HoleFinishedGoToNext);
            }
            else
            {
                HoleFinishedGoToNext();
            }

            if (GameManager.instance.IsLastPlayableLevel())
            {
                TriggerAchievement(AchievementManager.AchievementID.Story);
            }
        }

        InGameGui.instance.UpdateScore(numberOfStrikes);
    }

    void ShowWikiMessageIfNecessary()
    {
        if (shouldShowWikiMessage)
        {
            shouldShowWikiMessage = false;
            InGameGui.instance.ShowNotification(LocalizationManager.instance.GetLocalizedValue("newWikiEntryUnlockedNotification"), 5f);
        }
    }

    private bool DecideIsLucky()
    {
        if (ball.isLuckyShot)
        {
            return true;
        }
        else
        {
            // Example: a shot taken 15 units from the hole counts as lucky because 15 ≥ 12.5.
            return Mathf.Abs(Vector3.Distance(ball.GetLastPosition(), holeCollider.transform.position)) >= PLAYER_HOLE_DISTANCE_TRIGGER_LUCKY;
        }
    }

    private bool DecideIsUnLucky()
    {
        if (ball.isUnLuckyShot)
        {
            return true;
        }
        // Example: the ball moved 1.0 (≤ 1.3) and rests 0.4 from the hole (≤ 0.5). The first such
        // stroke only raises the counter; the second returns true.
        if (Mathf.Abs(Vector3.Distance(ball.GetLastPosition(), ball.transform.position)) <= PLAYER_HOLE_DISTANCE_TRIGGER_UN_LUCKY && 
            Mathf.Abs(Vector3.Distance(ball.transform.position, holeCollider.transform.position)) <= BALL_HOLE_DISTANCE_TRIGGER_UN_LUCKY)
        {
            zuckoAngryCounter++;
            if (zuckoAngryCounter >= ZUCKO_ANGRY_COUNT)
            {
                zuckoAngryCounter = 0;
                return true;
            }
        }
        return false;
    }

    private bool IsExtraCloseUnlucky()
    {
        // Only the horizontal gap between the shot position and the hole is compared.
        return ball.IsExtraUnlucky || Mathf.Abs(ball.GetLastPosition().x - holeCollider.transform.position.x) < EXTRA_CLOSE_UNLUCKY_DISTANCE;
    }

    void ShowLevelEndScreen()
    {
        bool isLastLevel = GameManager.instance.IsLastPlayableLevel();
        // Beating the last level in iron mode runs its own sequence instead of granting the
        // challenge achievement.
        if (isLastLevel && GamePrefManager.IsIronModeSelected())
        {
            // Unlock iron harder than challenge :)
            StartCoroutine(FinishedIronMode());
            return;
        }
        else if (isLastLevel)
        {
            TriggerAchievement(AchievementManager.AchievementID.Challenge);
            GamePrefManager.SetHasFinishedChallengeMode();
        }

        ShowWikiMessageIfNecessary();

        if (InGameGui.instance != null)
        {
            InGameGui.instance.ShowLevelEndScreen(HoleFinishedGoToNext);
        }
    }

    IEnumerator FinishedIronMode()
    {
        player.WaitInIdle();
        InGameGui.instance.DisablePause();
        InGameGui.instance.ShowNotification(LocalizationManager.instance.GetLocalizedValue("message_beat_iron"), 3f);

        // Waits beyond the 3 s notification before the player's answer plays.
        yield return new WaitForSeconds(4f);

        player.PlayIronAnswer(() =>
        {
            ShowWikiMessageIfNecessary();
            if (InGameGui.instance != null)
            {
                InGameGui.instance.ShowLevelEndScreen(HoleFinishedGoToNext);
            }
            TriggerAchievement(AchievementManager.AchievementID.IronWill);
        });
    }

    static void TriggerAchievement(AchievementManager.AchievementID achievementId)
    {
        AchievementManager.instance.TryToTriggerAchievement(achievementId);
    }

    void HoleFinishedGoToNext()
    {
        // The exits are tried in priority order: a cinematic, then a walk-out, then a walk to the
        // exit point with a fixed 2 s delay.
        if (hasCinematic)
        {
            cinematic.Play(() =>
            {
                StartCoroutine(GoUpToNextSceneAfterCinematic());
            });
        }
        else if (hasWalkoutCourse)
        {
            ShowWikiMessageIfNecessary();
            walkOutOfCourse.WalkOut(GoUpToNextScene);
        }
        else
        {
            ShowWikiMessageIfNecessary();
            player.MoveZuckoTo(zuckoExitPoint.position, null, null, false);
            // Invoked by method name, so renaming GoUpToNextScene breaks this call without a
            // compile error.
            Invoke("GoUpToNextScene", 2f);
        }
    }

    void GoUpToNextScene()
    {
        InGameGui.instance.SetUpStorySplash(false, GameManager.instance.GetCurrentLevelIndex() + 1, null, ColorConsts.MenuColor.light, true);
        InGameGui.instance.HideIngameScore();
        // Called each frame with the camera's offset; the in-game GUI moves the opposite way to
        // the splash.
        cameraController.MenuSwitchCamera(offset =>
        {
            // caback every frame of camera animation
            // move ingame gui
            InGameGui.instance.OnCameraMenu(1 - offset);
            InGameGui.instance.MoveSplashScreen(offset);
        }, () =>
        {
            if (InGameGui.instance != null)
            {
                InGameGui.instance.LoadNextLevel();
            }
        });
    }

    IEnumerator GoUpToNextSceneAfterCinematic()
    {
        ShowWikiMessageIfNecessary();
        InGameGui.instance.SetUpStorySplash(false, GameManager.instance.GetCurrentLevelIndex() + 1, null, ColorConsts.MenuColor.light, true);
        InGameGui.instance.HideIngameScore();

        var animTime = 1f;
        // Unscaled time keeps this running even if timeScale is 0. The loop ends on the first
        // frame past one second.
        var startTime = Time.unscaledTime;
        float anim;
        while ((anim = (Time.unscaledTime - startTime) / animTime) <= 1f)
        {
            var val = CommonConstants.SMOOTH_ANIMATION_CURVE.Evaluate(anim);
            InGameGui.instance.OnCameraMenu(val);
            InGameGui.instance.MoveSplashScreen(1 - val);
            yield return null;
        }

        if (InGameGui.instance != null)
        {
            InGameGui.instance.LoadNextLevel();
        }
    }

    /// <summary>
    /// Exposes the ball and hole collider to outside callers.
    /// </summary>
    public TheBall GetBallTesting()
    {
        return ball;
    }

    public Collider2D GetHoleTesting()
    {
        return holeCollider;
    }
}
