/*
 * Drives the golfer from input and game events through one coroutine slot, `action`: each swing,
 * reaction or walk goes through Act, which stops the previous one. `state` gates the aim calls.
 * Aim and Shoot do nothing unless ShotInputStarted has set Aiming, and a successful Shoot sets
 * Busy. GoIdle and LeaveIdle keep the Idle state and the idleSwitch event in step. While idle and
 * not told to wait, Update plays a random fidget every FIDGET_TIME seconds. One-shot animations
 * queue the idle loop behind them.
 */
using System;
using System.Collections;
using com.veldefen.input;
using Spine.Unity;
using UnityEngine;
using VeldeFen.GolfClubWasteland.Gameplay.Zucko;

/// <summary>
/// The golfer: takes the shot from the input (aim, swing, launch), walks to the ball, reacts to
/// lucky, unlucky and hazard shots, fidgets while idle and reports entering and leaving idle.
/// Idle means standing by the ball, waiting for the player.
/// </summary>
public class ZuckoController : MonoBehaviour, IPlayerInput
{
    private const string IDLE = "idle";
    private const string AIM = "aim";
    private const string SWING = "swing";
    private const string WALK = "walk";
    private const string HAPPY = "happy";
    private const string ANGRY = "angry";
    private const string EH = "eh";
    private const string ANGRY_SLAP = "angry_slap";
    private const string MEDITATE = "meditate";
    private const string DANCE = "dance";
    private const string IRON_ANSWER = "iron_answer";

    /// <summary>
    /// Seconds from the start of the swing to the club meeting the ball.
    /// </summary>
    private const float SWING_HIT_TIME = 0.3f;
    /// <summary>
    /// AimCancel waits this long before calling onCanceled, whether or not the golfer was aiming.
    /// </summary>
    private const float AIM_CANCEL_TIME = 0.3f;
    private const float REACTION_TIME = 1.5f;
    private const float IRON_ANSWER_TIME = 4f;
    /// <summary>
    /// Seconds of idling before each fidget.
    /// </summary>
    private const float FIDGET_TIME = 8f;

    /// <summary>
    /// Each entry pairs an animation name with its sound; Update picks one at random with equal
    /// odds.
    /// </summary>
    private static readonly (string animation, Action<IZuckoSound> sound)[] FIDGETS =
    {
        ("scratch", s => s.PlayScratching()),
        ("look_around", s => s.PlayLookAround()),
        ("stretch", s => s.PlayStretching()),
        ("tap_legs", s => s.PlaySteps())
    };

    [SerializeField]
    private TheBall ball;
    [Tooltip("Walking speed in units per second.")]
    [SerializeField]
    private float walkSpeed = 2.5f;

    /// <summary>
    /// Raised with false only when leaving Idle, and with true by every GoIdle.
    /// </summary>
    public event Action<bool> idleSwitch;

    private IZuckoSound sound;
    private SkeletonAnimation skeletonAnimation;
    private State state;
    private Coroutine action;
    private Vector2 aim;
    /// <summary>
    /// Stops fidgets without leaving Idle; GoIdle clears it.
    /// </summary>
    private bool waitInIdle;
    private float idleTime;

    private void Awake()
    {
        sound = GetComponent<IZuckoSound>();
        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
    }

    private void Start()
    {
        GoIdle();
    }

    private void Update()
    {
        if (state != State.Idle || waitInIdle)
        {
            return;
        }
        idleTime += Time.deltaTime;
        // Resetting to zero spaces the fidgets FIDGET_TIME apart: 8 seconds, fidget, then another
        // 8.
        if (idleTime >= FIDGET_TIME)
        {
            idleTime = 0f;
            var fidget = FIDGETS[UnityEngine.Random.Range(0, FIDGETS.Length)];
            fidget.sound(sound);
            AnimateOnce(fidget.animation);
        }
    }

    #region Shot

    public void ShotInputStarted()
    {
        // A walk or reaction still running is cut short, so the golfer aims from wherever it
        // stands.
        StopAction();
        LeaveIdle();
        state = State.Aiming;
        // Starting from zero makes the first non-zero Aim start the geiger, and a zero Aim only
        // stops a geiger that was ticking.
        aim = Vector2.zero;
        Animate(AIM, true);
    }

    public void PrepareForShot()
    {
        if (state == State.Aiming)
        {
            sound.PlayPrepareForShot();
        }
    }

    public void Aim(Vector2 aimVector)
    {
        if (state != State.Aiming)
        {
            return;
        }
        // the geiger ticks faster with more power and falls silent at zero
        if (aimVector.sqrMagnitude > 0f)
        {
            // Power is the clamped length: (0.3, 0.4) gives 0.5, and (0.9, 1.2) gives 1.
            sound.PlayGeiger(Mathf.Clamp01(aimVector.magnitude));
        }
        else if (aim.sqrMagnitude > 0f)
        {
            sound.StopGeiger();
        }
        aim = aimVector;
    }

    public void AimCancel(Action onCanceled)
    {
        if (state == State.Aiming)
        {
            sound.StopGeiger();
            GoIdle();
        }
        // This is started outside the action slot, so a later Act does not cancel the callback;
        // ResetState's StopAllCoroutines does.
        StartCoroutine(After(AIM_CANCEL_TIME, onCanceled));
    }

    public bool Shoot(Vector2 aimVector)
    {
        // A zero vector counts as a cancel: an aiming golfer goes idle and the caller gets false.
        if (state != State.Aiming || aimVector.sqrMagnitude == 0f)
        {
            AimCancel(null);
            return false;
        }
        sound.StopGeiger();
        var power = Mathf.Clamp01(aimVector.magnitude);
        // The comparisons are strict, so power 0.75 plays the low-angle swing and 0.25 plays the
        // putt.
        if (power > 0.75f)
        {
            sound.PlaySwingToBallStrong();
        }
        else if (power > 0.5f)
        {
            sound.PlaySwingToBallLowAngle();
        }
        else if (power > 0.25f)
        {
            sound.PlaySwingToBallMedium();
        }
        else
        {
            sound.PlaySwingToBallPut();
        }
        // Busy makes later Aim and Shoot calls do nothing until the next ShotInputStarted.
        state = State.Busy;
        AnimateOnce(SWING);
        // If another Act starts within SWING_HIT_TIME, this coroutine is stopped and the ball is
        // never hit.
        Act(Swing(aimVector));
        return true;
    }

    private IEnumerator Swing(Vector2 aimVector)
    {
        yield return new WaitForSeconds(SWING_HIT_TIME);
        ball.Shoot(aimVector);
        sound.PlayStartFlight();
    }

    #endregion

    #region Walking and reactions

    /// <summary>
    /// Reacts to the finished shot (lucky before unlucky), then walks to the ball and goes idle.
    /// </summary>
    public void MoveToBall(Vector3 position, Action onArrived, Action onWalkStarted, bool isUnlucky, bool isExtraCloseUnlucky, bool isLucky)
    {
        // The landing sound plays at once, before any reaction.
        sound.PlayFlightLanding(ball.IsOnSand);
        // Lucky wins over extra-close unlucky, which wins over unlucky. With none of these, Then
        // yields a null routine, waits one frame and walks straight away.
        var reaction = isLucky ? React(HAPPY, sound.PlayHappyAnim, REACTION_TIME)
            : isExtraCloseUnlucky ? React(ANGRY, sound.PlayAngryAnim, REACTION_TIME)
            : isUnlucky ? React(EH, sound.PlayEh, REACTION_TIME)
            : null;
        // Then clears the slot before calling, so this Act does not stop the coroutine that is
        // running it.
        Act(Then(reaction, () => MoveZuckoTo(position, onArrived, onWalkStarted, true)));
    }

    /// <summary>
    /// Walks to the position; goIdle makes the golfer wait there for the player.
    /// </summary>
    public void MoveZuckoTo(Vector3 position, Action onArrived, Action onWalkStarted, bool goIdle)
    {
        Act(Then(Walk(position, onWalkStarted, goIdle), onArrived));
    }

    private IEnumerator Walk(Vector3 target, Action onWalkStarted, bool goIdle)
    {
        LeaveIdle();
        // Only x and y change; the golfer keeps its own depth.
        target.z = transform.position.z;
        if (transform.position != target)
        {
            Animate(WALK, true);
            sound.PlayStartWalking();
            onWalkStarted?.Invoke();
            while (transform.position != target)
            {
                // MoveTowards lands exactly on the target, which ends the loop. At 2.5 units per
                // second, a 5-unit walk takes 2 seconds.
                transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * Time.deltaTime);
                yield return null;
            }
            sound.PlayStopWalking();
        }
        if (goIdle)
        {
            GoIdle();
        }
        else
        {
            // Without goIdle the idle animation plays, but the state stays Busy: no idleSwitch and
            // no fidgets.
            Animate(IDLE, true);
        }
    }

    public void HazardOccured()
    {
        sound.StopWithoutLand();
        // The flight sound is stopped without its landing sound.
        Act(Then(React(ANGRY, sound.Yell, REACTION_TIME), GoIdle));
    }

    public void AngrySlap()
    {
        // No GoIdle follows, so the golfer stays Busy after the slap.
        Act(React(ANGRY_SLAP, sound.PlayAngryAnim, REACTION_TIME));
    }

    public void ExecuteLuckyShotAnimation(Action onDone)
    {
        Act(Then(React(HAPPY, sound.PlayHappyAnim, REACTION_TIME), onDone));
    }

    public void PlayIronAnswer(Action onDone)
    {
        Act(Then(React(IRON_ANSWER, null, IRON_ANSWER_TIME), onDone));
    }

    private IEnumerator React(string animation, Action playSound, float time)
    {
        LeaveIdle();
        playSound?.Invoke();
        AnimateOnce(animation);
        // The wait sets how long the action holds, whatever the animation's length.
        yield return new WaitForSeconds(time);
    }

    #endregion

    #region Idle

    /// <summary>
    /// Stands still in plain idle: no fidgets until the golfer leaves idle.
    /// </summary>
    public void WaitInIdle()
    {
        // The state is left as it is, so this only mutes fidgets.
        waitInIdle = true;
        Animate(IDLE, true);
    }

    /// <summary>
    /// Dances or meditates while idle; false when the golfer is not idle.
    /// </summary>
    public bool DoAchievementAnimation(bool isDance)
    {
        if (state != State.Idle)
        {
            return false;
        }
        // Setting the flag keeps fidgets from replacing the looping dance or meditation.
        waitInIdle = true;
        if (isDance)
        {
            sound.PlayDancing();
            Animate(DANCE, true);
        }
        else
        {
            sound.PlayBalance();
            Animate(MEDITATE, true);
        }
        return true;
    }

    public void ResetState()
    {
        // This also drops pending AimCancel callbacks. StopAllCoroutines leaves the handle set, so
        // it is cleared here by hand.
        StopAllCoroutines();
        action = null;
        sound.StopGeiger();
        sound.PlayStopWalking();
        sound.StopWithoutLand();
        GoIdle();
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    private void GoIdle()
    {
        // Called from Idle, this sends listeners false and then true.
        LeaveIdle();
        state = State.Idle;
        waitInIdle = false;
        idleTime = 0f;
        Animate(IDLE, true);
        idleSwitch?.Invoke(true);
    }

    private void LeaveIdle()
    {
        if (state == State.Idle)
        {
            idleSwitch?.Invoke(false);
        }
        // Any state, Aiming included, ends as Busy.
        state = State.Busy;
    }

    #endregion

    /// <summary>
    /// Runs the golfer's one current action, stopping the previous one.
    /// </summary>
    private void Act(IEnumerator routine)
    {
        StopAction();
        action = StartCoroutine(routine);
    }

    private void StopAction()
    {
        if (action != null)
        {
            StopCoroutine(action);
            action = null;
        }
    }

    /// <summary>
    /// Runs first, then hands on to next; the slot is cleared first, so next may start a new action.
    /// </summary>
    private IEnumerator Then(IEnumerator first, Action next)
    {
        yield return first;
        // Clearing the slot first lets next start a new action without stopping this one.
        action = null;
        next?.Invoke();
    }

    private static IEnumerator After(float seconds, Action then)
    {
        yield return new WaitForSeconds(seconds);
        then?.Invoke();
    }

    private void Animate(string animation, bool loop)
    {
        // Track 0 replaces whatever the golfer was playing.
        skeletonAnimation.AnimationState.SetAnimation(0, animation, loop);
    }

    private void AnimateOnce(string animation)
    {
        Animate(animation, false);
        // A zero delay starts the idle loop as soon as the one-shot ends.
        skeletonAnimation.AnimationState.AddAnimation(0, IDLE, true, 0f);
    }

    private enum State
    {
        Busy,
        Idle,
        Aiming
    }
}
