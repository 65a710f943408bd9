// Stand-in for UnityEngine.Video (no picture here): frames advance with time while playing; play, pause and stop are logged.
using System;

namespace UnityEngine.Video {
    public enum VideoSource { VideoClip }

    public class VideoClip : Object {
        /// <summary>Host: a placeholder clip.</summary>
        public VideoClip(string name, ulong frameCount, double frameRate) {
            this.name = name;
            this.frameCount = frameCount;
            this.frameRate = frameRate;
        }

        public ulong frameCount { get; }
        public double frameRate { get; }
    }

    /// <summary>A Behaviour in Unity; a MonoBehaviour here so the loop updates it.</summary>
    public class VideoPlayer : MonoBehaviour {
        VideoClip clipSet;
        bool preparing, startPending;
        double time;

        public VideoSource source;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public long frame { get; private set; }
        public ulong frameCount => clipSet != null ? clipSet.frameCount : 0;

        /// <summary>Raised on the frame playback starts after Play.</summary>
        public event Action<VideoPlayer> started;

        public VideoClip clip {
            get => clipSet;
            set {
                clipSet = value;
                isPrepared = false;
                frame = 0;
                time = 0;
            }
        }

        /// <summary>Ready on the next frame when there is a clip.</summary>
        public void Prepare() => preparing = clipSet != null;

        public void Play() {
            if (clipSet == null || isPlaying) return;
            Prepare();
            isPlaying = startPending = true;
            Debug.Log("[Video] play " + clipSet.name);
        }

        public void Pause() {
            if (!isPlaying) return;
            isPlaying = false;
            Debug.Log("[Video] pause " + clipSet.name);
        }

        public void Stop() {
            if (clipSet != null && (isPlaying || frame > 0)) Debug.Log("[Video] stop " + clipSet.name);
            isPlaying = isPrepared = preparing = false;
            frame = 0;
            time = 0;
        }

        void Update() {
            if (preparing) {
                preparing = false;
                isPrepared = true;
            }
            if (!isPlaying) return;
            if (startPending) {
                startPending = false;
                started?.Invoke(this);
            }
            time += Time.deltaTime * clipSet.frameRate;
            frame = Math.Min((long)time, (long)clipSet.frameCount - 1);
            if (time >= clipSet.frameCount) {
                isPlaying = false;
                Debug.Log("[Video] end " + clipSet.name);
            }
        }
    }
}
