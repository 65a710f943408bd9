/*
 * Abstract component base that AchievementManager finds on its instantiated platform prefab and
 * forwards unlocks to; EpicGamesPlatform implements it.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ISocialPlatform : MonoBehaviour {
    public abstract bool UnlockAchievement(AchievementManager.AchievementID achievementID);
    public abstract List<AchievementManager.AchievementID> GetUnlockAchievements();
    public abstract string GetAchievementID(AchievementManager.AchievementID achievementID);
}
