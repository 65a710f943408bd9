/*
 * Counts hits on a list of sale signs and requests the all-signs achievement once the count
 * reaches the size of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitSignsAchievement : MonoBehaviour
{
    private int                count;
    
    [SerializeField]
    private List<SaleSign> signList;

    void Start()
    {
        for (var i = 0; i < signList.Count; i++)
        {
            signList[i].OnBallHit = OnBallHitSign;
        }
        
        count = 0;
    }

    private void OnBallHitSign(SaleSign sign)
    {
        // Clearing the sign's handler makes each sign count only once, so repeated hits on one
        // sign cannot fill the count.
        sign.OnBallHit = null;
        
        count++;
        if (count >= signList.Count)
        {
            AchievementManager.instance.TryToTriggerAchievement(AchievementManager.AchievementID.HitAllSigns);
        }
    }
}
