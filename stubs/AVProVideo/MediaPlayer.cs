// Stand-in for AVPro Video's MediaPlayer: opening always succeeds for a non-empty path; the frame after, the media is
// ready with a duration from the setting STUB_MEDIA_SECONDS (default 20) and 1920x1080; time then moves with
// Time.deltaTime x playback rate while playing (backward for a negative rate, stopping at 0) and stops at the end with
// IsFinished and FinishedPlaying unless looping. Events fire from Update, like AVPro's: MetaDataReady, ReadyToPlay,
// Started, FirstFrameReady, FinishedPlaying; Closing on close. Opens and state changes are reported as "[AVPro] ...".
using System;
using System.Globalization;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL, RelativeToStreamingAssetsFolder,
        }

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool m_Loop;
        [Range(0f, 1f)] public float m_Volume = 1f;
        public bool m_Muted;
        public float m_PlaybackRate = 1f;
        [SerializeField] MediaPlayerEvent m_events = new MediaPlayerEvent();

        // Playback state: not copied by Instantiate (a copy starts closed).
        [NonSerialized] Playback m_Playback;

        internal static float MediaSeconds =>
            float.TryParse(Environment.GetEnvironmentVariable("STUB_MEDIA_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s > 0 ? s : 20f;

        Playback State => m_Playback ??= new Playback(this);
        public IMediaControl Control => State;
        public IMediaInfo Info => State;
        public MediaPlayerEvent Events => m_events ??= new MediaPlayerEvent();

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            return OpenVideoFromFile();
        }

        public bool OpenVideoFromFile()
        {
            if (string.IsNullOrEmpty(m_VideoPath))
            {
                Debug.LogError("[AVProVideo] No file path specified");
                return false;
            }
            State.Open();
            Report("open " + m_VideoPath + (m_AutoStart ? " (auto start)" : ""));
            return true;
        }

        public void CloseVideo() => State.CloseVideo();
        /// <summary>
        /// Forwards to the playback state, the same object that Control returns.
        /// </summary>
        public void Pause() => State.Pause();

        void Start()
        {
            if (m_AutoOpen && !State.m_Open && !string.IsNullOrEmpty(m_VideoPath)) OpenVideoFromFile();
        }

        void Update() => State.Update();

        void OnDestroy() => State.Reset();

        internal void Report(string what) => StubEngine.Report("[AVPro] " + name + ": " + what);

        /// <summary>The media's state; Control and Info are this one object, so they exist from creation on.</summary>
        sealed class Playback : IMediaControl, IMediaInfo
        {
            readonly MediaPlayer m_Player;
            internal bool m_Open, m_Ready, m_Playing, m_Paused, m_Finished, m_PlayRequested, m_Seeking;
            bool m_FiredStarted, m_FiredFirstFrame, m_FiredFinished;
            int m_OpenCount;
            float m_TimeMs, m_DurationMs;

            internal Playback(MediaPlayer player) { m_Player = player; }

            internal void Open()
            {
                if (m_Open) CloseVideo();
                Reset();
                m_Open = true;
                m_OpenCount++;
            }

            internal void Reset()
            {
                m_Open = m_Ready = m_Playing = m_Paused = m_Finished = m_PlayRequested = m_Seeking = false;
                m_FiredStarted = m_FiredFirstFrame = m_FiredFinished = false;
                m_TimeMs = m_DurationMs = 0;
            }

            internal void Update()
            {
                if (!m_Open) return;
                int open = m_OpenCount;
                m_Seeking = false;
                if (!m_Ready)
                {
                    m_Ready = true;
                    m_DurationMs = MediaSeconds * 1000f;
                    m_TimeMs = Mathf.Clamp(m_TimeMs, 0, m_DurationMs);
                    m_Player.Report("ready, " + (m_DurationMs / 1000f).ToString("0.###", CultureInfo.InvariantCulture) + " s");
                    if (m_Player.m_AutoStart || m_PlayRequested) StartPlaying();
                    if (!Fire(MediaPlayerEvent.EventType.MetaDataReady, open) || !Fire(MediaPlayerEvent.EventType.ReadyToPlay, open)) return;
                }
                else if (m_Playing) Advance(Time.deltaTime);

                if (m_Playing && !m_FiredStarted)
                {
                    m_FiredStarted = true;
                    if (!Fire(MediaPlayerEvent.EventType.Started, open)) return;
                }
                if (!m_FiredFirstFrame)
                {
                    m_FiredFirstFrame = true;
                    if (!Fire(MediaPlayerEvent.EventType.FirstFrameReady, open)) return;
                }
                if (m_Finished && !m_FiredFinished)
                {
                    m_FiredFinished = true;
                    Fire(MediaPlayerEvent.EventType.FinishedPlaying, open);
                }
            }

            void Advance(float dt)
            {
                float rate = m_Player.m_PlaybackRate;
                m_TimeMs += dt * 1000f * rate;
                if (rate >= 0 && m_TimeMs >= m_DurationMs)
                {
                    if (m_Player.m_Loop && m_DurationMs > 0) { m_TimeMs %= m_DurationMs; return; }
                    m_TimeMs = m_DurationMs;
                    m_Playing = false;
                    m_Finished = true;
                    m_Player.Report("finished");
                }
                else if (rate < 0 && m_TimeMs <= 0)
                {
                    if (m_Player.m_Loop && m_DurationMs > 0) { m_TimeMs = m_DurationMs + m_TimeMs % m_DurationMs; return; }
                    m_TimeMs = 0;
                    m_Playing = false;
                    m_Paused = true;
                    m_Player.Report("reached the start");
                }
            }

            /// <summary>Fires an event; false when a listener closed, reopened or destroyed the player.</summary>
            bool Fire(MediaPlayerEvent.EventType type, int open)
            {
                m_Player.Events.Invoke(m_Player, type, ErrorCode.None);
                return m_Player && m_Open && m_OpenCount == open;
            }

            void StartPlaying()
            {
                if (m_Finished || m_Player.m_PlaybackRate >= 0 && m_TimeMs >= m_DurationMs)
                {
                    m_TimeMs = 0;
                    m_Finished = m_FiredFinished = m_FiredStarted = false;
                }
                m_Playing = true;
                m_Paused = m_PlayRequested = false;
                m_Player.Report("play");
            }

            // ---- IMediaControl ----
            public void CloseVideo()
            {
                if (!m_Open) return;
                m_Player.Events.Invoke(m_Player, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
                Reset();
                m_Player.Report("close");
            }
            public void SetLooping(bool looping) => m_Player.m_Loop = looping;
            public bool CanPlay() => m_Ready;
            public bool IsPlaying() => m_Playing;
            public bool IsSeeking() => m_Seeking;
            public bool IsPaused() => m_Paused;
            public bool IsFinished() => m_Finished;
            /// <summary>
            /// Always false in this stub, whereas AVPro reports whether the platform player is
            /// waiting for data.
            /// </summary>
            public bool IsBuffering() => false;
            public void Play()
            {
                if (!m_Open || m_Playing) return;
                if (!m_Ready) { m_PlayRequested = true; return; }
                StartPlaying();
            }
            public void Pause()
            {
                m_PlayRequested = false;
                if (!m_Playing) return;
                m_Playing = false;
                m_Paused = true;
                m_Player.Report("pause at " + (m_TimeMs / 1000f).ToString("0.###", CultureInfo.InvariantCulture) + " s");
            }
            /// <summary>Stops playback; the position stays (Rewind or Seek moves it). The next Play fires Started again.</summary>
            public void Stop()
            {
                m_PlayRequested = false;
                m_FiredStarted = false;
                if (!m_Playing && !m_Paused) return;
                m_Playing = m_Paused = false;
                m_Player.Report("stop");
            }
            public void Seek(float timeMs)
            {
                if (!m_Open) return;
                m_TimeMs = Math.Max(0, m_Ready ? Math.Min(timeMs, m_DurationMs) : timeMs);
                m_Seeking = true;
                m_Finished = m_FiredFinished = false;
            }
            /// <summary>
            /// Lands exactly on the requested time, like Seek; AVPro's SeekFast may stop at a
            /// nearby keyframe instead.
            /// </summary>
            public void SeekFast(float timeMs) => Seek(timeMs);
            public float GetCurrentTimeMs() => m_TimeMs;
            public void SetPlaybackRate(float rate)
            {
                if (m_Player.m_PlaybackRate == rate) return;
                m_Player.m_PlaybackRate = rate;
                if (m_Open) m_Player.Report("rate " + rate.ToString(CultureInfo.InvariantCulture));
            }
            /// <summary>
            /// Mute and volume are only stored on the player's fields; this stub has no audio
            /// output for them to change, unlike AVPro, which applies them to the sound being
            /// played.
            /// </summary>
            public void MuteAudio(bool mute) => m_Player.m_Muted = mute;
            public void SetVolume(float volume) => m_Player.m_Volume = volume;

            // ---- IMediaInfo ----
            public float GetDurationMs() => m_DurationMs;
            /// <summary>
            /// A fixed 1920x1080 once ready, whatever the file; AVPro reports the media's real
            /// size.
            /// </summary>
            public int GetVideoWidth() => m_Ready ? 1920 : 0;
            public int GetVideoHeight() => m_Ready ? 1080 : 0;
        }
    }
}
