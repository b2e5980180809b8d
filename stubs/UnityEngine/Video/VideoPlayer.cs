// Stand-in for UnityEngine.Video's VideoPlayer and VideoClip: the player keeps its state; the frame after Prepare or
// Play it is prepared (length from the clip, or for a url the setting STUB_MEDIA_SECONDS, default 20); time then moves
// with Time.deltaTime x playbackSpeed while playing, loops or stops at the end (loopPointReached). Nothing is drawn.
// A MonoBehaviour here (a Behaviour in Unity) so the runner ticks it.
using System;
using System.Globalization;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object
    {
        public double length { get; set; } = VideoPlayer.MediaSeconds;
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public VideoSource source = VideoSource.VideoClip;
        public VideoClip clip;
        public string url;
        public bool playOnAwake = true;
        public bool isLooping;
        public float playbackSpeed = 1f;

        [NonSerialized] bool m_Preparing, m_Prepared, m_Playing, m_Paused, m_StartPending;
        [NonSerialized] double m_Time, m_Length;

        [field: NonSerialized] public event EventHandler prepareCompleted;
        [field: NonSerialized] public event EventHandler started;
        [field: NonSerialized] public event EventHandler loopPointReached;
        [field: NonSerialized] public event ErrorEventHandler errorReceived;

        internal static float MediaSeconds =>
            float.TryParse(Environment.GetEnvironmentVariable("STUB_MEDIA_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s > 0 ? s : 20f;

        bool HasSource => source == VideoSource.Url ? !string.IsNullOrEmpty(url) : clip;
        string SourceName => source == VideoSource.Url ? url : clip ? clip.name : "";

        public void Prepare()
        {
            if (m_Prepared || m_Preparing) return;
            if (!HasSource)
            {
                errorReceived?.Invoke(this, "No video source");
                return;
            }
            m_Preparing = true;
            StubEngine.Report("[Video] " + name + ": prepare " + SourceName);
        }

        public void Play()
        {
            if (m_Playing) return;
            if (!m_Prepared) { Prepare(); m_StartPending = m_Preparing; return; }
            if (m_Time >= m_Length) m_Time = 0;
            m_Playing = true;
            m_Paused = false;
            StubEngine.Report("[Video] " + name + ": play");
            started?.Invoke(this);
        }

        /// <summary>Stops, forgets the preparation and goes back to time 0.</summary>
        public void Stop()
        {
            bool was = m_Playing || m_Paused || m_Prepared || m_Preparing;
            m_Playing = m_Paused = m_Prepared = m_Preparing = m_StartPending = false;
            m_Time = 0;
            if (was) StubEngine.Report("[Video] " + name + ": stop");
        }

        void Start()
        {
            if (playOnAwake && HasSource) Play();
        }

        void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                m_Prepared = true;
                m_Length = source == VideoSource.VideoClip && clip ? clip.length : MediaSeconds;
                prepareCompleted?.Invoke(this);
                if (m_StartPending && m_Prepared) { m_StartPending = false; Play(); }
                return;
            }
            if (!m_Playing) return;
            m_Time += Time.deltaTime * playbackSpeed;
            if (m_Time < m_Length) return;
            if (isLooping) m_Time = m_Length > 0 ? m_Time % m_Length : 0;
            else
            {
                m_Time = m_Length;
                m_Playing = false;
                StubEngine.Report("[Video] " + name + ": end");
            }
            loopPointReached?.Invoke(this);
        }
    }
}
