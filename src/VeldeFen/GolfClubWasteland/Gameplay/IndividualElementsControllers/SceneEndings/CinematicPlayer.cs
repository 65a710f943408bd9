using System;
using UnityEngine;

namespace VeldeFen.GolfClubWasteland.Gameplay.IndividualElementsControllers.SceneEndings {
    /// <summary>
    /// Ends a level with a cinematic: plays the named clip and reports when the video ends.
    /// </summary>
    public class CinematicPlayer : MonoBehaviour {
        [SerializeField] private VideoPlayerUtility videoPlayer;
        [SerializeField] private string videoName;

        private Action onDone;

        public void Play(Action onDone) {
            this.onDone = onDone;
            videoPlayer.OnEndVideo += VideoEnded;
            videoPlayer.Play(videoName, "mp4");
        }

        private void VideoEnded() {
            videoPlayer.OnEndVideo -= VideoEnded;
            onDone?.Invoke();
        }
    }
}
