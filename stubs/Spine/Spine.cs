// Stand-in for the Spine runtime (no skeleton art here): placeholder animations with a duration and timed events, played per track.
using System.Collections.Generic;

namespace Spine {
    public class Animation {
        internal readonly List<Event> events = new List<Event>();
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
    }

    public class Event {
        internal float time;
        public string String { get; set; }
    }

    public class TrackEntry {
        internal TrackEntry next;
        internal float time, delay;
        internal bool fresh = true;

        internal TrackEntry(Animation animation, bool loop) {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1;

        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnEvent(Event e) => Event?.Invoke(this, e);
    }

    public class AnimationState {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        readonly Dictionary<string, Animation> animations;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(Dictionary<string, Animation> animations) {
            this.animations = animations;
        }

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>
        /// Unlike Spine, which throws ArgumentException for an unknown animation name, this gives a
        /// fresh one-second placeholder with no events.
        /// </summary>
        Animation Find(string name) {
            if (name != null && animations.TryGetValue(name, out var a)) return a;
            UnityEngine.Debug.LogWarning("[Spine] no animation '" + name + "', playing 1 s");
            return new Animation { Name = name, Duration = 1 };
        }

        /// <summary>Replaces the track's current entry and drops its queue.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
            // There is no mixing here, and the replaced entry gets no Interrupt or End event as it
            // would in Spine.
            return tracks[trackIndex] = new TrackEntry(Find(animationName), loop);
        }

        /// <summary>Queued after the last entry: delay &lt;= 0 counts from that entry's end (its duration + delay), else from its start.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            // Spine also subtracts the next entry's mix duration from a non-positive delay; with
            // no mixing here, none is taken off.
            return last.next = new TrackEntry(Find(animationName), loop) { delay = delay <= 0 ? last.Animation.Duration + delay : delay };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        /// <summary>Advances every track by delta * TimeScale: the events passed, Complete at each end (every loop of a
        /// looping entry, once otherwise), then the queued entry once its delay is reached.</summary>
        public void Update(float delta) {
            foreach (var index in new List<int>(tracks.Keys)) {
                var entry = tracks[index];
                var from = entry.fresh ? -1 : entry.time;
                var to = entry.time += delta * entry.TimeScale;
                var d = entry.Animation.Duration;
                entry.fresh = false;
                for (var start = entry.Loop && d > 0 && from > 0 ? (float)System.Math.Floor(from / d) * d : 0; start <= to && (start == 0 || entry.Loop); start += d) {
                    foreach (var e in entry.Animation.events.ToArray()) {
                        var t = start + e.time;
                        if (t <= from || t > to || GetCurrent(index) != entry) continue;
                        entry.OnEvent(e);
                        Event?.Invoke(entry, e);
                    }
                    if (start + d > from && start + d <= to && GetCurrent(index) == entry) Complete?.Invoke(entry);
                    if (GetCurrent(index) != entry || d <= 0) break;
                }
                if (GetCurrent(index) == entry && entry.next != null && to >= entry.next.delay) tracks[index] = entry.next;
            }
        }
    }
}

namespace Spine.Unity {
    using UnityEngine;

    public class SkeletonAnimation : MonoBehaviour {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        AnimationState state;

        public AnimationState AnimationState => state ??= new AnimationState(animations);

        /// <summary>Host: placeholder skeleton data, an animation with its events (each carrying a String value).</summary>
        public SkeletonAnimation AddAnimation(string name, float duration, params (float time, string value)[] events) {
            var animation = animations[name] = new Animation { Name = name, Duration = duration };
            foreach (var (time, value) in events) animation.events.Add(new Event { time = time, String = value });
            return this;
        }

        void Update() => AnimationState.Update(Time.deltaTime);
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimationAttribute : System.Attribute {
        public SpineAnimationAttribute(string dataField) { }
    }
}
