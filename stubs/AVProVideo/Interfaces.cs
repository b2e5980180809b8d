// Stand-in for AVPro Video's IMediaControl / IMediaInfo interfaces, its ErrorCode and the MediaPlayerEvent UnityEvent.
using System;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None = 0 }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Stalled, Unstalled,
        }
    }

    /// <summary>Playback control; times are in milliseconds.</summary>
    public interface IMediaControl
    {
        void CloseVideo();
        void SetLooping(bool looping);
        bool CanPlay();
        bool IsPlaying();
        bool IsSeeking();
        bool IsPaused();
        bool IsFinished();
        bool IsBuffering();
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        void SeekFast(float timeMs);
        float GetCurrentTimeMs();
        void SetPlaybackRate(float rate);
        void MuteAudio(bool mute);
        void SetVolume(float volume);
    }

    /// <summary>What is known about the opened media; zero until it is ready.</summary>
    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
    }
}
