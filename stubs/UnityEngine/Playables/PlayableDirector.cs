// Stand-in for UnityEngine.Playables.PlayableDirector: keeps the time, and evaluates its asset's clips at that time.
// Evaluate() and each frame while playing (time += Time.deltaTime, unless timeUpdate is Manual) work out which clips
// hold the time ([start, start + duration)): a clip entered gets OnBehaviourPlay, a clip left OnBehaviourPause, every
// clip inside PrepareFrame then ProcessFrame (player data = the binding of its track). Pause/Resume only stop and
// restart the clock; Stop leaves every clip (OnBehaviourPause), stops the graph (OnGraphStop, OnPlayableDestroy) and
// resets time to initialTime. Past the end: Hold keeps the last clips, Loop wraps, None stops.
// A MonoBehaviour here (a Behaviour in Unity) so the runner ticks it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }
    public enum DirectorWrapMode { Hold, Loop, None }

    /// <summary>A clip as the director plays it (not a Unity type).</summary>
    internal sealed class RuntimeClip
    {
        internal TrackAsset track;
        internal TimelineClip clip;
        internal Playable playable;
        internal double start, end, clipIn, timeScale = 1;
        internal bool active;
        internal double LocalTime(double t) => (t - start) * timeScale + clipIn;
    }

    public class PlayableDirector : MonoBehaviour, IExposedPropertyTable
    {
        [SerializeField] PlayableAsset m_PlayableAsset;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdate = DirectorUpdateMode.GameTime;
        public bool playOnAwake = true;
        public double initialTime;
        [SerializeField] double m_Time;

        [NonSerialized] PlayableGraph m_Graph;
        [NonSerialized] List<RuntimeClip> m_Clips;
        [NonSerialized] PlayState m_State = PlayState.Paused;
        [NonSerialized] bool m_Seeked;
        [NonSerialized] Dictionary<Object, Object> m_Bindings;
        [NonSerialized] Dictionary<PropertyName, Object> m_References;

        [field: NonSerialized] public event Action<PlayableDirector> played;
        [field: NonSerialized] public event Action<PlayableDirector> paused;
        [field: NonSerialized] public event Action<PlayableDirector> stopped;

        Dictionary<Object, Object> Bindings => m_Bindings ??= new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        Dictionary<PropertyName, Object> References => m_References ??= new Dictionary<PropertyName, Object>();

        public PlayableAsset playableAsset
        {
            get => m_PlayableAsset;
            set
            {
                if (ReferenceEquals(m_PlayableAsset, value)) return;
                DestroyGraph();
                m_PlayableAsset = value;
            }
        }
        public double time { get => m_Time; set { m_Time = value; m_Seeked = true; } }
        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0;

        public void Play()
        {
            if (m_PlayableAsset == null) return;
            BuildGraph();
            m_Graph.m_Data.playing = true;
            m_Graph.m_Data.Start();
            if (m_State != PlayState.Playing)
            {
                m_State = PlayState.Playing;
                Report("play at " + Seconds(m_Time));
                played?.Invoke(this);
            }
            if (m_State == PlayState.Playing && m_Graph.IsValid()) EvaluateAt(m_Time, 0, FrameData.EvaluationType.Playback, false);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing) return;
            m_State = PlayState.Paused;
            if (m_Graph.IsValid()) m_Graph.m_Data.playing = false;
            Report("pause at " + Seconds(m_Time));
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (m_State == PlayState.Playing) return;
            Play();
        }

        public void Stop()
        {
            bool had = m_Graph.IsValid() || m_State == PlayState.Playing;
            m_State = PlayState.Paused;
            LeaveAll();
            DestroyGraph();
            m_Time = initialTime;
            if (!had) return;
            Report("stop");
            stopped?.Invoke(this);
        }

        /// <summary>Evaluates the clips at the current time at once, playing or not.</summary>
        public void Evaluate()
        {
            if (m_PlayableAsset == null) return;
            BuildGraph();
            m_Graph.m_Data.Start();
            EvaluateAt(m_Time, 0, FrameData.EvaluationType.Evaluate, false);
        }

        public void SetGenericBinding(Object key, Object value) { if (key != null) Bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && Bindings.TryGetValue(key, out Object v) ? v : null;

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            // Nothing in this class writes to this table, so idValid is always false and
            // ExposedReference.Resolve falls back to defaultValue; Unity's director fills the
            // table with SetReferenceValue.
            idValid = References.TryGetValue(id, out Object v);
            return v;
        }

        /// <summary>Plays at once when playOnAwake and the asset is already there (a view's or an instantiated copy's).</summary>
        void Awake()
        {
            if (playOnAwake && m_PlayableAsset != null && !m_Graph.IsValid()) Play();
        }

        void Update()
        {
            if (m_State != PlayState.Playing || timeUpdate == DirectorUpdateMode.Manual || !m_Graph.IsValid()) return;
            // DSPClock is treated like GameTime here and follows Time.deltaTime; Unity drives that
            // mode from the audio system's clock.
            float dt = timeUpdate == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            double d = duration;
            bool looped = false;
            m_Time += dt;
            if (m_Time >= d)
            {
                if (extrapolationMode == DirectorWrapMode.Loop && d > 0) { m_Time %= d; looped = true; }
                else if (extrapolationMode == DirectorWrapMode.Hold) m_Time = d;
                else if (extrapolationMode == DirectorWrapMode.None)
                {
                    m_Time = d;
                    EvaluateAt(d, dt, FrameData.EvaluationType.Playback, false);
                    if (m_State == PlayState.Playing) Stop();
                    return;
                }
            }
            EvaluateAt(m_Time, dt, FrameData.EvaluationType.Playback, looped);
        }

        void OnDestroy()
        {
            m_State = PlayState.Paused;
            DestroyGraph();
        }

        void BuildGraph()
        {
            if (m_Graph.IsValid()) return;
            m_Graph = PlayableGraph.Create(name);
            m_Graph.SetResolver(this);
            m_Clips = new List<RuntimeClip>();
            m_PlayableAsset.BuildClips(m_Graph, gameObject, m_Clips);
        }

        void DestroyGraph()
        {
            if (m_Graph.IsValid()) m_Graph.Destroy();
            m_Graph = default;
            m_Clips = null;
        }

        /// <summary>
        /// Weight, effectiveWeight and effectiveParentSpeed are always 1, and effectiveSpeed is
        /// just 1 or 0 depending on whether the director is playing; Unity works these values out
        /// from the graph's weights and speeds.
        /// </summary>
        FrameData Frame(float dt, FrameData.EvaluationType type, bool looped, bool held) => new FrameData
        {
            frameId = (ulong)Time.frameCount, deltaTime = dt, weight = 1, effectiveWeight = 1,
            effectiveParentSpeed = 1, effectiveSpeed = m_State == PlayState.Playing ? 1 : 0,
            evaluationType = type, seekOccurred = m_Seeked, timeLooped = looped, timeHeld = held,
        };

        void LeaveAll()
        {
            if (m_Clips == null || !m_Graph.IsValid()) return;
            FrameData info = Frame(0, FrameData.EvaluationType.Evaluate, false, false);
            foreach (RuntimeClip rc in m_Clips.ToArray())
                if (rc.active)
                {
                    rc.active = false;
                    rc.playable.Pause();
                    rc.playable.GetHandle().m_Node?.behaviour?.OnBehaviourPause(rc.playable, info);
                }
        }

        void EvaluateAt(double t, float dt, FrameData.EvaluationType type, bool looped)
        {
            PlayableGraph graph = m_Graph;
            List<RuntimeClip> clips = m_Clips;
            double d = duration;
            bool hold = extrapolationMode == DirectorWrapMode.Hold && t >= d;
            if (hold) t = d;
            FrameData info = Frame(dt, type, looped, hold);
            m_Seeked = false;
            bool Live() => graph.IsValid() && ReferenceEquals(clips, m_Clips);

            var inside = new Dictionary<RuntimeClip, bool>();
            foreach (RuntimeClip rc in clips) inside[rc] = t >= rc.start && (t < rc.end || hold && rc.end >= d);
            foreach (RuntimeClip rc in clips.ToArray())
                if (rc.active && !inside[rc])
                {
                    rc.active = false;
                    rc.playable.Pause();
                    rc.playable.GetHandle().m_Node?.behaviour?.OnBehaviourPause(rc.playable, info);
                    if (!Live()) return;
                }
            foreach (RuntimeClip rc in clips.ToArray())
            {
                if (!inside[rc]) continue;
                rc.playable.SetTime(rc.LocalTime(t));
                if (!rc.active)
                {
                    rc.active = true;
                    rc.playable.Play();
                    rc.playable.GetHandle().m_Node?.behaviour?.OnBehaviourPlay(rc.playable, info);
                    if (!Live()) return;
                }
                rc.playable.GetHandle().m_Node?.behaviour?.PrepareFrame(rc.playable, info);
                if (!Live()) return;
            }
            var anyActive = new Dictionary<TrackAsset, bool>();
            foreach (RuntimeClip rc in clips.ToArray())
            {
                if (rc.track != null) anyActive[rc.track] = anyActive.TryGetValue(rc.track, out bool a) && a || rc.active;
                if (!rc.active) continue;
                object binding = rc.track != null ? GetGenericBinding(rc.track) : null;
                rc.playable.GetHandle().m_Node?.behaviour?.ProcessFrame(rc.playable, info, binding);
                if (!Live()) return;
                rc.track?.ApplyClip(rc.clip, rc.LocalTime(t), binding);
            }
            foreach (var p in anyActive) p.Key.ApplyTrack(p.Value, GetGenericBinding(p.Key));
        }

        static string Seconds(double t) => t.ToString("0.###", CultureInfo.InvariantCulture) + " s";
        void Report(string what) => StubEngine.Report("[Timeline] " + name + ": " + what + (m_PlayableAsset != null ? " (" + m_PlayableAsset.name + ")" : ""));
    }
}
