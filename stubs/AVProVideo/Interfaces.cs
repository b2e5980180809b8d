// Stand-in for AVPro Video's IMediaControl / IMediaInfo interfaces, its ErrorCode and the MediaPlayerEvent UnityEvent.
using System;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None = 0, LoadFailed = 100, DecodeFailed = 200 }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error,
            SubtitleChange, Stalled, Unstalled, ResolutionChanged, StartedSeeking, FinishedSeeking,
            StartedBuffering, FinishedBuffering,
        }
        public bool HasListeners() => m_Listeners.Count > 0 || GetPersistentEventCount() > 0;
    }

    /// <summary>Playback control; times are in milliseconds.</summary>
    public interface IMediaControl
    {
        void CloseVideo();
        void SetLooping(bool looping);
        bool IsLooping();
        bool HasMetaData();
        bool CanPlay();
        bool IsPlaying();
        bool IsSeeking();
        bool IsPaused();
        bool IsFinished();
        bool IsBuffering();
        void Play();
        void Pause();
        void Stop();
        void Rewind();
        void Seek(float timeMs);
        void SeekFast(float timeMs);
        float GetCurrentTimeMs();
        void SetPlaybackRate(float rate);
        float GetPlaybackRate();
        void MuteAudio(bool mute);
        bool IsMuted();
        void SetVolume(float volume);
        float GetVolume();
        ErrorCode GetLastError();
    }

    /// <summary>What is known about the opened media; zero until it is ready.</summary>
    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
        float GetVideoFrameRate();
        bool HasVideo();
        bool HasAudio();
    }
}
