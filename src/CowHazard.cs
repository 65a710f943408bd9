/*
 * A delayed hazard in which a cow eats the ball when the ball's position falls inside eatBallArea.
 * The eat animation plays once and then returns to idle, and a sound plays. On the animation's
 * "eat" event the ball is hidden and the cow is recorded as fed; one second later the ball
 * reappears and the hazard-finished callback runs.
 */
using System.Collections;
using VeldeFen.GolfClubWasteland.Gameplay.AchievementImplementation;
using FMODUnity;
using Spine;
using Spine.Unity;
using UnityEngine;

public class CowHazard : DelayedHazard
{
  private const          string         EAT_BALL = "event:/Animals/Cow_Eats_Ball";
  public  SkeletonAnimation skeletonAnimation;
  [SpineAnimation(dataField: "skeletonAnimation")]
  public  string            idleAnimationName;
  [SpineAnimation(dataField: "skeletonAnimation")]
  public string             eatBallAnimationName;

  [SerializeField]
  private BoxCollider2D     eatBallArea;
  private Spine.AnimationState    spineAnimationState;

  void Start()
  {
    spineAnimationState = skeletonAnimation.AnimationState;
    spineAnimationState.SetAnimation(0, idleAnimationName, true);
  }

  public override bool IsHazardTriggered(Collider2D ballCollider, Vector2 ballPosition)
  {
    return eatBallArea.OverlapPoint(ballPosition);
  }

  public override void ExecuteHazard(ZuckoController player, TheBall ball)
  {
    EatBall(ball);
  }
  
  private void EatBall(TheBall ball)
  {
    // SetAnimation replaces the idle loop on track 0, and AddAnimation with a delay of 0 queues
    // the idle loop to start as soon as this entry ends.
    var animation = spineAnimationState.SetAnimation(0, eatBallAnimationName, false);
    spineAnimationState.AddAnimation(0, idleAnimationName, true, 0f);
    PlaySoundEvent(EAT_BALL);
    // The handler is attached to this track entry only, so events from the later idle loop never
    // hide the ball again.
    animation.Event += (trackEntry, e) =>
      {
        if (e.String.Equals("eat"))
        {
          ball.HideBall();
          StartCoroutine(CowHazardFinished(ball));
        }
      };
  }

  private IEnumerator CowHazardFinished(TheBall ball)
  {
    AnimalLover.Feed(AnimalLover.Animal.COW);
    yield return new WaitForSeconds(1.0f);
    ball.ShowBall();
    HazardFinished(); 
  }
  
  private void PlaySoundEvent(string eventName)
  {
    var instance = RuntimeManager.CreateInstance(eventName);
    instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
    instance.start();
    instance.release();
  }
}
