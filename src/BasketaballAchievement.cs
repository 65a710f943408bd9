/*
 * Reacts to the ball leaving this trigger collider while it is falling. It marks the ball's shot
 * as lucky, plays a positioned fire sound and the Spine fireball animation once, and asks the
 * achievement manager for the basketball achievement. The Spine animation state is cached in
 * Start.
 */
using VeldeFen.GolfClubWasteland;
using UnityEngine;
using Spine;

using Spine.Unity;
using FMOD.Studio;
using FMODUnity;

public class BasketaballAchievement : MonoBehaviour
{
    private const     string             FIRE_EVENT = "event:/Props/Hoop_Fire";
    [SerializeField]  private TheBall    ball;
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation(dataField: "skeletonAnimation")]
    public string fireball;

    private Spine.AnimationState spineAnimationState;

    EventInstance instance;

    // Start is called before the first frame update
    void Start()
    {
        spineAnimationState = skeletonAnimation.AnimationState;
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (!collider.tag.Equals("Ball"))
        {
            return;
        }

        // Only a downward velocity counts, so a ball that passes up through the hoop and out of
        // the trigger does nothing.
        if (ball.GetVelocity().y < 0)
        {
                ball.SetLuckyShot();
                PlayFireball();
                AchievementManager.instance.TryToTriggerAchievement(AchievementManager.AchievementID.BasketBall);
        }
    }

    private void PlayFireball()
    {
        PlaySoundEvent();
        spineAnimationState.SetAnimation(0, fireball, false);
    }

    private void PlaySoundEvent()
    {
        // Each call makes a new instance and releases it right after start, so FMOD frees it once
        // playback ends; the field keeps only the handle of the latest sound.
        instance = RuntimeManager.CreateInstance(FIRE_EVENT);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }
}
