// Stand-in for FMOD Studio's runtime API (no audio device here): writes each start, stop, pause and resume, each change of volume or pitch, and each parameter set, to the console.
using System;
using System.Globalization;
using UnityEngine;

namespace FMOD {
    public enum RESULT { OK, ERR_INVALID_HANDLE }
    public struct ATTRIBUTES_3D { }
}

namespace FMOD.Studio {
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    /// <summary>A handle (the default one does nothing); plays from start until stopped, with no real durations.</summary>
    public struct EventInstance {
        internal class State { public string path; public bool playing, paused, released; public float since, ms, volume = 1, pitch = 1; }

        State s;

        internal EventInstance(string path) { s = new State { path = path }; }

        RESULT Do(Action<State> action) {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            action(s);
            return RESULT.OK;
        }

        static void Log(string what, State s) => Debug.Log("[FMOD] " + what + " " + s.path);
        static float Ms(State s) => s.playing && !s.paused ? s.ms + (Time.unscaledTime - s.since) * 1000 : s.ms;

        public bool isValid() => s != null && !(s.released && !s.playing);
        public RESULT start() => Do(s => { s.playing = true; s.paused = false; s.ms = 0; s.since = Time.unscaledTime; Log("start", s); });
        /// <summary>
        /// The mode is ignored: playback ends at once with no fade, whereas FMOD lets ALLOWFADEOUT
        /// play out the event's fade.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => Do(s => { if (s.playing) Log("stop", s); s.playing = false; });
        public RESULT release() => Do(s => s.released = true);

        public RESULT setPaused(bool paused) => Do(s => {
            if (!s.playing || s.paused == paused) return;
            s.ms = Ms(s);
            s.since = Time.unscaledTime;
            s.paused = paused;
            Log(paused ? "pause" : "resume", s);
        });

        public RESULT getPlaybackState(out PLAYBACK_STATE state) {
            state = isValid() && s.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>Milliseconds played since start, paused time left out.</summary>
        public RESULT getTimelinePosition(out int position) {
            position = isValid() ? (int)Ms(s) : 0;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setTimelinePosition(int position) => Do(s => { s.ms = position; s.since = Time.unscaledTime; });
        public RESULT setVolume(float volume) => Do(s => { if (s.volume != volume) Log("volume " + (s.volume = volume).ToString("0.##", CultureInfo.InvariantCulture), s); });
        public RESULT setPitch(float pitch) => Do(s => { if (s.pitch != pitch) Log("pitch " + (s.pitch = pitch).ToString("0.##", CultureInfo.InvariantCulture), s); });
        public RESULT setParameterByName(string name, float value) => Do(s => Log(name + " " + value.ToString("0.##", CultureInfo.InvariantCulture), s));
        /// <summary>
        /// Stores nothing, whereas in FMOD this sets the instance's 3D position and orientation, so
        /// spatial audio has no effect here.
        /// </summary>
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Do(s => { });
    }
}

namespace FMODUnity {
    public static class RuntimeManager {
        /// <summary>Any path makes an instance (there are no banks); an empty one gives an unset handle.</summary>
        public static FMOD.Studio.EventInstance CreateInstance(string path) {
            if (!string.IsNullOrEmpty(path)) return new FMOD.Studio.EventInstance(path);
            Debug.LogWarning("[FMOD] event not found: '" + path + "'");
            return default;
        }

        /// <summary>
        /// Empty body, whereas FMOD keeps the instance's 3D position following the transform.
        /// </summary>
        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform) { }
    }

    public static class RuntimeUtils {
        /// <summary>
        /// Returns an empty struct instead of the transform's position and orientation.
        /// </summary>
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Transform transform) => default;
    }

    [AttributeUsage(AttributeTargets.Field)] public class EventRefAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class ParamRefAttribute : Attribute { }
}
