// Stand-in for UnityEngine.Timeline's TrackAsset, TimelineClip and the track kinds (AnimationTrack, ActivationTrack,
// PlayableTrack). A track's output binding is the track itself, streamed under the track's name. What a
// director does with a bound object: an AnimationTrack poses it from its clip's keys (see PoseKey), an ActivationTrack
// keeps it active while one of its clips holds the time; the others only hand it to their clips as player data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>Not a Unity type: one key of the simple pose curve an AnimationTrack clip carries in this stand-in
    /// (time is clip-local; position and Euler rotation in degrees, each [x, y, z] and optional; local space).</summary>
    [Serializable]
    public class PoseKey
    {
        public double time;
        public float[] position;
        public float[] rotation;
    }

    public class TimelineClip
    {
        public const double kDefaultClipDurationInSeconds = 5;

        public Object asset { get; set; }
        public string displayName { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public double clipIn { get; set; }
        public double timeScale { get; set; } = 1;
        public TrackAsset parentTrack { get; internal set; }
        /// <summary>This stand-in's pose curve for an AnimationTrack clip (in time order); null when none.</summary>
        public List<PoseKey> keys { get; set; }

        public override string ToString() => displayName;
    }

    [Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        [NonSerialized] readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

        public bool muted { get; set; }
        public TimelineAsset timelineAsset { get; internal set; }
        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToList();
        public bool hasClips => m_Clips.Count > 0;
        public double start => hasClips ? m_Clips.Min(c => c.start) : 0;
        public double end => hasClips ? m_Clips.Max(c => c.end) : 0;
        public override double duration => end - start;
        public override IEnumerable<PlayableBinding> outputs { get { yield return new PlayableBinding(this, name, OutputTargetType); } }
        internal virtual Type OutputTargetType => null;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);

        internal TimelineClip AddClip(TimelineClip clip)
        {
            clip.parentTrack = this;
            m_Clips.Add(clip);
            return clip;
        }

        /// <summary>Per frame, for each clip that holds the time (localTime is clip-local).</summary>
        internal virtual void ApplyClip(TimelineClip clip, double localTime, object binding) { }
        /// <summary>Per frame, once for the track: whether one of its clips holds the time.</summary>
        internal virtual void ApplyTrack(bool anyClipActive, object binding) { }

        internal static Transform TransformOf(object binding) => binding is GameObject g ? g.transform : binding is Component c && c ? c.transform : null;
    }

    [Serializable]
    public class AnimationTrack : TrackAsset
    {
        internal override Type OutputTargetType => StubEngine.FindType("UnityEngine.Animator") ?? typeof(GameObject);

        /// <summary>Sets the bound object's local position and rotation from the clip's keys, linearly between keys.</summary>
        internal override void ApplyClip(TimelineClip clip, double localTime, object binding)
        {
            Transform t = TransformOf(binding);
            List<PoseKey> keys = clip?.keys;
            if (t == null || keys == null || keys.Count == 0) return;
            int i = keys.FindIndex(k => k.time > localTime);
            PoseKey a = i < 0 ? keys[keys.Count - 1] : keys[Math.Max(0, i - 1)];
            PoseKey b = i <= 0 ? a : keys[i];
            float f = b.time > a.time ? (float)((localTime - a.time) / (b.time - a.time)) : 0f;
            Vector3? pa = V(a.position), pb = V(b.position) ?? pa;
            if (pa.HasValue) t.localPosition = Vector3.Lerp(pa.Value, pb.Value, f);
            Vector3? ra = V(a.rotation), rb = V(b.rotation) ?? ra;
            if (ra.HasValue) t.localRotation = Quaternion.Slerp(Quaternion.Euler(ra.Value), Quaternion.Euler(rb.Value), f);
        }
        static Vector3? V(float[] v) => v != null && v.Length >= 3 ? new Vector3(v[0], v[1], v[2]) : (Vector3?)null;
    }

    [Serializable]
    public class ActivationTrack : TrackAsset
    {
        internal override Type OutputTargetType => typeof(GameObject);
        internal override void ApplyTrack(bool anyClipActive, object binding)
        {
            GameObject go = binding as GameObject ?? (binding is Component c && c ? c.gameObject : null);
            if (go) go.SetActive(anyClipActive);
        }
    }

    [Serializable]
    public class PlayableTrack : TrackAsset { }
}
