// Stand-in for Spine's runtime (SkeletonAnimation and its AnimationState): nothing is drawn; tracks play
// animations by name and advance with frame time, so track ends and queued animations behave. Each
// animation lasts Durations[name] seconds (1 s unless the host sets it).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string Animation { get; internal set; }
        public float Time { get; set; }
        public float EndTime { get; internal set; }
        internal float Delay;
        internal TrackEntry Next;
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        /// <summary>Every animation set or started, in order, as "track:name".</summary>
        public readonly List<string> Played = new List<string>();

        private static TrackEntry Entry(string name) =>
            new TrackEntry { Animation = name, EndTime = SkeletonAnimation.DurationOf(name) };

        public TrackEntry SetAnimation(int track, string name, bool loop)
        {
            var e = Entry(name);
            tracks[track] = e;
            Played.Add(track + ":" + name);
            return e;
        }

        /// <summary>Queued after the last entry of the track: delay &gt; 0 is counted from that entry's
        /// start, otherwise it starts when that entry ends.</summary>
        public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
        {
            var e = Entry(name);
            if (!tracks.TryGetValue(track, out var last) || last == null) return SetAnimation(track, name, loop);
            while (last.Next != null) last = last.Next;
            e.Delay = delay > 0 ? delay : last.EndTime + delay;
            last.Next = e;
            return e;
        }

        public TrackEntry GetCurrent(int track) => tracks.TryGetValue(track, out var e) ? e : null;
        public void ClearTrack(int track) => tracks.Remove(track);

        internal void Update(float dt)
        {
            foreach (var track in new List<int>(tracks.Keys))
            {
                var e = tracks[track];
                e.Time += dt;
                if (e.Next != null && e.Time >= e.Next.Delay)
                {
                    var next = e.Next;
                    next.Time = e.Time - next.Delay;
                    tracks[track] = next;
                    Played.Add(track + ":" + next.Animation);
                }
            }
        }
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    /// <summary>Animation lengths in seconds by name; the host may set them.</summary>
    public static readonly Dictionary<string, float> Durations = new Dictionary<string, float>();
    internal static float DurationOf(string name) => name != null && Durations.TryGetValue(name, out var d) ? d : 1f;

    public Spine.AnimationState state = new Spine.AnimationState();
    public bool loop;
    public bool AutoReset = true;
    public float timeScale = 1f;

    public void Update() => state.Update(Time.deltaTime * timeScale);
}
