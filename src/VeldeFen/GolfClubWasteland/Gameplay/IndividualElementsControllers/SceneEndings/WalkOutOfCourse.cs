using System;
using UnityEngine;

namespace VeldeFen.GolfClubWasteland.Gameplay.IndividualElementsControllers.SceneEndings {
    /// <summary>
    /// Ends a level by walking the golfer off the course to the exit point.
    /// </summary>
    public class WalkOutOfCourse : MonoBehaviour {
        [SerializeField] private Transform exitPoint;

        public void WalkOut(Action onDone) {
            FindObjectOfType<ZuckoController>().MoveZuckoTo(exitPoint.position, onDone, null, false);
        }
    }
}
