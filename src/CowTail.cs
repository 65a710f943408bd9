/*
 * A cow whose tail flicks the ball back into play when the ball's position is inside tailHitArea.
 * ExecuteControl makes the current animation play four times as fast and sets a flag. When that
 * animation completes, the Complete handler plays the tail hit at triple speed. On the hit's "hit"
 * event the ball is sent off from startBallHitPosition and the control reports that it has
 * finished. "EAR" events from any animation play an ear-flick sound.
 */
using FMODUnity;
using Spine;
using Spine.Unity;
using UnityEngine;

public class CowTail : ControlObjectResume
{
  private const          string HIT_BALL = "event:/Animals/Cow_Flicks_Ball";
  private const          string EAR_FLICK = "event:/Animals/Cow_Ear_Flick";
  public  SkeletonAnimation skeletonAnimation;
  [SpineAnimation(dataField: "skeletonAnimation")]
  public  string            idleAnimationName;
  [SpineAnimation(dataField: "skeletonAnimation")]
  public  string            tailHitAnimationName;

  [SerializeField] 
  private BoxCollider2D tailHitArea;
  [SerializeField] 
  private Transform startBallHitPosition;

  private TheBall           ball;
  /// <summary>
  /// Set by HitBallWithTail and cleared by the next Complete event, so each trigger leads to one
  /// hit.
  /// </summary>
  private bool shouldHitBall = false;
  private Spine.AnimationState spineAnimationState;
    
  // Start is called before the first frame update
  private void Start()
  {
    spineAnimationState = skeletonAnimation.AnimationState;
    spineAnimationState.SetAnimation(0, idleAnimationName, true);
    // Complete fires for every entry on this state, including each loop of the idle animation,
    // which is why shouldHitBall gates the hit.
    spineAnimationState.Complete += AnimationEndEvent;
    spineAnimationState.Event += CowEvent;

    ball = FindObjectOfType<TheBall>();
  }

  private void CowEvent(TrackEntry trackentry, Spine.Event e)
  {
    if (e.String.Equals("EAR"))
    {
      PlaySoundEvent(EAR_FLICK);
    }
  }

  private void AnimationEndEvent(TrackEntry trackEntry)
  {
    if (shouldHitBall)
    {
      shouldHitBall = false;
      HitBallInternal();    
    }
  }

  private void HitBallInternal()
  {
    TrackEntry hitBallTrack = spineAnimationState.SetAnimation(0, tailHitAnimationName, false);
    // The wind-up runs at triple speed, and the "hit" event below drops it back to normal speed
    // for the rest of the swing.
    hitBallTrack.TimeScale = 3f;
    
    spineAnimationState.AddAnimation(0, idleAnimationName, true,0f);
    PlaySoundEvent(HIT_BALL);
    hitBallTrack.Event += (trackEntry, e) =>
    {
      if (e.String.Equals("hit"))
      {
        hitBallTrack.TimeScale = 1f;
        ball.HitBallRandom(startBallHitPosition.position);
        ControlFinished();   
      }  
    };
  }
  
  private void HitBallWithTail(TheBall ball)
  {
    var currentTrack = spineAnimationState.GetCurrent(0);
    // Speeding up the current entry brings its end sooner, and with it the Complete event that
    // starts the hit.
    currentTrack.TimeScale = 4f;
    shouldHitBall = true;
  }

  public override void ExecuteControl(TheBall ball)
  {
    HitBallWithTail(ball);
    AchievementManager.instance.TryToTriggerAchievement(AchievementManager.AchievementID.CowsBack);
  }

  public override bool IsControlObjectTriggered(Collider2D col, Vector2 ballPosition)
  {
    return tailHitArea.OverlapPoint(ballPosition);
  }
  
  private void PlaySoundEvent(string eventName)
  {
    var instance = RuntimeManager.CreateInstance(eventName);
    instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
    instance.start();
    instance.release();
  }
}
