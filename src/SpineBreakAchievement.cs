/*
 * Watches a list of glass objects and recounts how many are broken each time one breaks. When all
 * of them are broken, it marks the shot as lucky and requests the breaks-spines achievement if the
 * manager exists. Handlers are added in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineBreakAchievement : MonoBehaviour
{
    [SerializeField]
    private List<GlassController>  spineList;
    
    [SerializeField] private TheBall    ball;
    
    // Start is called before the first frame update
    private void Start()
    {
        spineList.ForEach(s =>
        {
            s.glassBroken += OnSpineBreak;
        });    
    }

    void OnDestroy()
    {
        spineList.ForEach(s =>
        {
            s.glassBroken -= OnSpineBreak;
        });
    }

    private void OnSpineBreak()
    {
        // Recounting from the broken flags, rather than keeping a running total, means a repeated
        // break event cannot inflate the count.
        var brokenCount = 0;
        
        for (int i = 0; i < spineList.Count; i++)
        {
            if (spineList[i].broken)
            {
                brokenCount++;
            }
        }
        
        if (brokenCount == spineList.Count)
        {
            ball.SetLuckyShot();
            if (AchievementManager.instance != null)
                AchievementManager.instance.TryToTriggerAchievement(AchievementManager.AchievementID.BreaksSpines);
        }
    }
}
