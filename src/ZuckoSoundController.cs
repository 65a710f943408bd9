/*
 * Plays the character's FMOD sound events, each attached to this object's transform. One-shots are
 * created, started and released by PlaySoundEvent. Four handles are kept so that their sounds can
 * be stopped or paused later: flight, walking, aim and the latest extra animation sound.
 * MenuSwitch pauses all four while a menu is open and resumes them when it closes. OnDestroy stops
 * them with fade-out.
 */
using VeldeFen.GolfClubWasteland.Gameplay.Zucko;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class ZuckoSoundController : MonoBehaviour, IZuckoSound
{
    // animations
    private const string WALKING = "event:/Zucko/Golfer_Walking";
    private const string AIM = "event:/UI/Play_Angle_4_32";
    private const string BALANCING = "event:/Zucko/Balancing";
    private const string DANCING = "event:/Zucko/Dancing";
    private const string SCRATCHING_BALLS = "event:/Zucko/Scratching_Balls";
    private const string TAPPING_LEGS = "event:/Zucko/Tapping_Legs";
    private const string LOOKING_AROUND = "event:/Zucko/Looking_Around";
    private const string STRETCHING_BACK = "event:/Golfer/Golfer_Rest_Idle_Stretch";
    private const string HAPPY = "event:/Zucko/Happy";
    private const string FRUSTRATED = "event:/Zucko/Frustrated";
    private const string HEY = "event:/Zucko/Hey";
    private const string EH = "event:/Zucko/Eh";
    
    // phisics
    private const string SAND_SPLASH = "event:/Zucko/Golfer_Lands_Sand";
    
    // swings
    private const string ZUCKO_BALL_SWING_STRONG = "event:/Zucko/Golfer_Main_Swing";
    private const string ZUCKO_BALL_SWING_PUTT_75 = "event:/Zucko/Golfer_Putt_Swing_0.75";
    private const string ZUCKO_BALL_SWING_PUTT_9 = "event:/Zucko/Golfer_Putt_Swing_0.9";
    private const string ZUCKO_BALL_SWING_PUTT_13 = "event:/Zucko/Golfer_Putt_Swing_1.3";
    private const string ZUCKO_BALL_PREPARE_TO_HIT = "event:/Zucko/Golfer_Squaring_Up";
    
    /// <summary>
    /// Aim volume and pitch are mapped linearly from power; the next four constants give the range
    /// ends.
    /// </summary>
    private const float MIN_VOL_LOW_PRIO = 0.2f;
    private const float MAX_VOL_LOW_PRIO = 0.7f;
    
    private const float MIN_SPEED_LOW_PRIO = 0.5f;
    private const float MAX_SPEED_LOW_PRIO = 1.5f;
    
    /// <summary>
    /// The flight event path and its parameter name are set in the inspector rather than in the
    /// constants above.
    /// </summary>
    [Space, EventRef, SerializeField] string flight;
    [SerializeField, ParamRef] string flightParam;

    /// <summary>
    /// Each handle is released right after it starts, so FMOD frees the instance once it stops. The
    /// stored handle is kept only for stop, pause and parameter calls.
    /// </summary>
    private EventInstance flightInstance;
    private EventInstance walkingInstance;
    private EventInstance aimInstance;
    private EventInstance extraInstance;

    private void Start()
    {
        InGameGui.MenuSwitch += MenuSwitch;
    }

    private void OnDestroy()
    {
        InGameGui.MenuSwitch -= MenuSwitch;
        
        flightInstance.stop(STOP_MODE.ALLOWFADEOUT);
        extraInstance.stop(STOP_MODE.ALLOWFADEOUT);
        walkingInstance.stop(STOP_MODE.ALLOWFADEOUT);
        aimInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    private void MenuSwitch(bool opened)
    {
        if (opened)
        {
            aimInstance.setPaused(true);
            flightInstance.setPaused(true);
            walkingInstance.setPaused(true);
            extraInstance.setPaused(true);
            return;
        }
        
        aimInstance.setPaused(false);
        flightInstance.setPaused(false);
        walkingInstance.setPaused(false);
        extraInstance.setPaused(false);
    }

    public void PlayStartFlight()
    {
        PlayInFlight();
    }

    public void PlayInFlight()
    {
        flightInstance = RuntimeManager.CreateInstance(flight);
        RuntimeManager.AttachInstanceToGameObject(flightInstance, transform);
        // The flight parameter starts at 0 and PlayFlightLanding sets it to 1, so one event covers
        // both the flight and the landing.
        flightInstance.setParameterByName(flightParam, 0f);
        flightInstance.start();
        flightInstance.release();
    }

    public void PlayFlightLanding(bool isLandingInSand)
    {
        flightInstance.setParameterByName(flightParam, 1);
        if (isLandingInSand)
        {
            PlaySoundEvent(SAND_SPLASH);
        }
    }

    public void StopWithoutLand()
    {
        flightInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void PlayStartWalking()
    {
        // The previous walking sound is faded out first, so at most one walking loop is tracked at
        // a time.
        walkingInstance.stop(STOP_MODE.ALLOWFADEOUT);
        walkingInstance = RuntimeManager.CreateInstance(WALKING);
        RuntimeManager.AttachInstanceToGameObject(walkingInstance, transform);
        walkingInstance.start();
        walkingInstance.release();
    }

    public void PlayStopWalking()
    {
        walkingInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void PlaySwingToBallStrong()
    {
        PlaySoundEvent(ZUCKO_BALL_SWING_STRONG);
    }

    public void PlaySwingToBallPut()
    {
        Debug.Log("PLAY SOUND LOW SWING1");
        PlaySoundEvent(ZUCKO_BALL_SWING_PUTT_75);
        
    }
    public void PlaySwingToBallLowAngle()
    {
        Debug.Log("PLAY SOUND LOW SWING2");
        PlaySoundEvent(ZUCKO_BALL_SWING_PUTT_13);
    }
    public void PlaySwingToBallMedium()
    {
        Debug.Log("PLAY SOUND LOW SWING3");
        PlaySoundEvent(ZUCKO_BALL_SWING_PUTT_9);
    }

    public void PlayPrepareForShot()
    {
        PlaySoundEvent(ZUCKO_BALL_PREPARE_TO_HIT);
    }

    public void StopGeiger()
    {
        aimInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// A new aim instance is created only when the current one is not playing. Otherwise the
    /// playing instance is just retuned.
    /// </summary>
    public void PlayGeiger(float power)
    {
        aimInstance.getPlaybackState(out PLAYBACK_STATE state);
        if (state != PLAYBACK_STATE.PLAYING)
        {
            aimInstance.stop(STOP_MODE.IMMEDIATE);
            aimInstance = RuntimeManager.CreateInstance(AIM);
        }
        // For example, power 0 gives volume 0.2 and pitch 0.5, power 0.5 gives 0.45 and 1.0, and
        // power 1 gives 0.7 and 1.5.
        aimInstance.setVolume(MIN_VOL_LOW_PRIO + (MAX_VOL_LOW_PRIO-MIN_VOL_LOW_PRIO) * power);
        aimInstance.setPitch(MIN_SPEED_LOW_PRIO + (MAX_SPEED_LOW_PRIO-MIN_SPEED_LOW_PRIO) * power);
        if (state != PLAYBACK_STATE.PLAYING)
        {
            aimInstance.start();
            aimInstance.release();
        }
    }

    public void PlayHappyAnim()
    {
        PlayExtraSound(HAPPY);
    }

    public void PlayAngryAnim()
    {
        PlayExtraSound(FRUSTRATED);
    }

    public void PlayBalance()
    {
        PlayExtraSound(BALANCING);
    }

    public void Yell()
    {
        PlayExtraSound(HEY);
    }

    public void PlayScratching()
    {
        PlayExtraSound(SCRATCHING_BALLS);
    }

    public void PlayLookAround()
    {
        PlayExtraSound(LOOKING_AROUND);
    }

    public void PlayStretching()
    {
        PlayExtraSound(STRETCHING_BACK);
    }

    public void PlayDancing()
    {
        PlayExtraSound(DANCING);
    }

    public void PlaySteps()
    {
        PlayExtraSound(TAPPING_LEGS);
    }

    public void PlayEh()
    {
        PlayExtraSound(EH);
    }
    
    /// <summary>
    /// Only the most recent extra sound is stored, so pausing or stopping affects it while earlier
    /// ones play on.
    /// </summary>
    private void PlayExtraSound(string eventName)
    {
        extraInstance = PlaySoundEvent(eventName);
    }

    /// <summary>
    /// The handle is returned after release so that the caller can still stop or pause the sound
    /// until FMOD frees it.
    /// </summary>
    private EventInstance PlaySoundEvent(string eventName)
    {
        EventInstance inst = RuntimeManager.CreateInstance(eventName);
        RuntimeManager.AttachInstanceToGameObject(inst, this.transform);
        inst.start();
        inst.release();
        return inst;
    }

}
