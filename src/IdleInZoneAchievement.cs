/*
 * Awards a configurable achievement when the golfer goes idle inside a box zone and stays idle for
 * five seconds. Going idle in the zone tells the golfer to wait and starts a countdown coroutine,
 * and leaving idle stops it. When the countdown ends, DoAchievementAnimation is called with
 * isDance, and the achievement is requested only if that call returns true.
 */
using System;
using System.Collections;
using UnityEngine;

public class IdleInZoneAchievement : MonoBehaviour
{
    /// <summary>
    /// A static field lets every countdown reuse one wait object instead of allocating a new one.
    /// </summary>
    private static readonly WaitForSeconds _IDLE_DELAY = new WaitForSeconds(5f);

    [SerializeField]
    private ZuckoController  zucko;
    
    [SerializeField]
    private BoxCollider2D    boxCollider2D;

    [SerializeField]
    private AchievementManager.AchievementID    achievementID;

    [Tooltip("Idle in Zone will trigger turning away and meditation by default. Set this to true if golfer should dance instead.")]
    [SerializeField]
    private bool isDance;
    
    private Coroutine        countDownCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        zucko.idleSwitch += ZuckoIdleSwitch;
    }
    
    void OnDestroy()
    {
        zucko.idleSwitch -= ZuckoIdleSwitch;
    }

    private void ZuckoIdleSwitch(bool inIdle)
    {
        if (inIdle)
        {
            // The null check stops a second idle signal from starting another countdown while one
            // is running. The zone test uses the box's world-space bounds.
            if (boxCollider2D.bounds.Contains(zucko.GetPosition()) && countDownCoroutine == null)
            {
                zucko.WaitInIdle();
                countDownCoroutine = StartCoroutine(CountdownAchievement());    

            }
        }
        else
        {
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }
        }
    }

    private IEnumerator CountdownAchievement()
    {
        yield return _IDLE_DELAY;
        if (zucko.DoAchievementAnimation(isDance))
        {
            TriggerAchievement(achievementID);    
        }
        // Cleared at the end so that a later idle signal can start a new countdown.
        countDownCoroutine = null;
    }

    private static void TriggerAchievement(AchievementManager.AchievementID achievement)
    {
        AchievementManager.instance.TryToTriggerAchievement(achievement);
    }
}
