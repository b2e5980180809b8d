// Stand-in for UnityEngine.Timeline.TimelineAsset: named tracks of timed clips, loaded as a plain JSON asset by
// Resources.Load or AssetBundle.LoadAsset:
// { "type": "UnityEngine.Timeline.TimelineAsset",
//   "fields": {
//     "fixedDuration": 0,                       (optional; > 0 fixes duration, else it is the end of the last clip)
//     "tracks": [
//       { "name": "cam0", "type": "AnimationTrack", "muted": false,
//         "clips": [ { "name": "path", "start": 0, "duration": 20,
//                      "keys": [ { "time": 0, "position": [0, 1, 0], "rotation": [0, 0, 0] },
//                                { "time": 20, "position": [0, 1, 50] } ] } ] },
//       { "name": "MyPlayableTrack", "type": "PlayableTrack",
//         "clips": [ { "name": "AddObjScript", "start": 1, "duration": 2, "clipIn": 0, "timeScale": 1,
//                      "asset": { "type": "TestingPlayableAsset", "fields": { "Name": "Add", "Msg": "hi" } } } ] } ] } }
// Track "type" is AnimationTrack, ActivationTrack, PlayableTrack or a full type name. A clip's "asset" is
// a plain asset (type + fields; object fields only as "@Res/Path"); its PlayableAsset.CreatePlayable gives the clip's
// behaviour. "keys" (clip-local time, position and Euler rotation, each optional) pose an AnimationTrack's bound object.
// The tracks are made from "tracks" on first use.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class TimelineAsset : PlayableAsset
    {
        internal sealed class TrackJson
        {
            public string name;
            public string type;
            public bool muted;
            public List<ClipJson> clips;
        }
        internal sealed class ClipJson
        {
            public string name;
            public double start;
            public double duration;
            public double clipIn;
            public double timeScale = 1;
            public JObject asset;
            public List<PoseKey> keys;
        }

        [SerializeField] List<TrackJson> tracks;
        public double fixedDuration;
        [NonSerialized] List<TrackAsset> m_Tracks;

        List<TrackAsset> Tracks
        {
            get
            {
                if (m_Tracks != null) return m_Tracks;
                m_Tracks = new List<TrackAsset>();
                foreach (TrackJson tj in tracks ?? new List<TrackJson>()) m_Tracks.Add(MakeTrack(tj));
                return m_Tracks;
            }
        }

        TrackAsset MakeTrack(TrackJson tj)
        {
            string typeName = tj.type ?? "PlayableTrack";
            Type t = StubEngine.FindType("UnityEngine.Timeline." + typeName) ?? StubEngine.FindType(typeName);
            if (t == null || !typeof(TrackAsset).IsAssignableFrom(t)) throw new Exception("Timeline track type not found: " + typeName);
            var track = (TrackAsset)ScriptableObject.CreateInstance(t);
            track.name = tj.name ?? typeName;
            track.muted = tj.muted;
            track.timelineAsset = this;
            foreach (ClipJson cj in tj.clips ?? new List<ClipJson>())
            {
                Object asset = cj.asset != null ? Resources.BuildAsset(cj.asset, cj.name ?? "") : null;
                double d = cj.duration;
                if (d <= 0 && asset is IPlayableAsset pa && !double.IsInfinity(pa.duration)) d = pa.duration;
                if (d <= 0 && cj.keys != null && cj.keys.Count > 0) d = cj.keys.Max(k => k.time);
                if (d <= 0) d = TimelineClip.kDefaultClipDurationInSeconds;
                track.AddClip(new TimelineClip
                {
                    displayName = cj.name ?? (asset != null ? asset.name : ""), asset = asset,
                    start = cj.start, duration = d, clipIn = cj.clipIn, timeScale = cj.timeScale,
                    keys = cj.keys?.OrderBy(k => k.time).ToList(),
                });
            }
            return track;
        }

        public override double duration => fixedDuration > 0 ? fixedDuration : Tracks.Where(t => t.hasClips).Select(t => t.end).DefaultIfEmpty(0).Max();
        public override IEnumerable<PlayableBinding> outputs => Tracks.SelectMany(t => t.outputs).ToList();
        public IEnumerable<TrackAsset> GetOutputTracks() => Tracks.ToList();

        /// <summary>The timeline's own (root) playable; the clips come from BuildClips.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);

        internal override void BuildClips(PlayableGraph graph, GameObject owner, List<RuntimeClip> clips)
        {
            CreatePlayable(graph, owner);
            foreach (TrackAsset track in Tracks)
            {
                if (track.muted) continue;
                foreach (TimelineClip c in track.GetClips())
                {
                    Playable p = c.asset is IPlayableAsset pa ? pa.CreatePlayable(graph, owner) : Playable.Null;
                    p.SetDuration(c.duration);
                    clips.Add(new RuntimeClip { track = track, clip = c, playable = p, start = c.start, end = c.end, clipIn = c.clipIn, timeScale = c.timeScale });
                }
            }
        }
    }
}
