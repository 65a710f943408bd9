using System;

namespace VeldeFen.GolfClubWasteland.Gameplay.AchievementImplementation {
    /// <summary>
    /// Unlocks AnimalLover once every animal has been fed a ball; each feeding is kept in the prefs
    /// under the animal's name, so the animals can be fed in different sessions.
    /// </summary>
    public static class AnimalLover {
        public enum Animal {
            COW
        }

        public static void Feed(Animal animal) {
            GamePrefManager.SetAchievementID(nameof(AnimalLover) + animal, 1);
            foreach (Animal each in Enum.GetValues(typeof(Animal))) {
                if (GamePrefManager.GetAchievementID(nameof(AnimalLover) + each, 0) != 1) {
                    return;
                }
            }
            AchievementManager.instance.TryToTriggerAchievement(AchievementManager.AchievementID.AnimalLover);
        }
    }
}
