/*
 * Wraps an AVPro MediaPlayer found under this GameObject behind the IVideoPlayer interface,
 * converting between the interface's seconds and the player's milliseconds. Play, Pause and Stop
 * forward to the player's control and also clear the rewind flag, which ends any running rewind
 * loop. Rewind pauses playback and starts a coroutine that steps the position backwards in fixed
 * ticks until it reaches the start or the flag is cleared.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Script.VideoPlayer
{
    public class AVProVideoPlayer:MonoBehaviour, IVideoPlayer
    {
        /// <summary>
        /// Looked up once in Awake; every member below dereferences it, so none of them can run
        /// before Awake has found a MediaPlayer.
        /// </summary>
        MediaPlayer mp;
        bool rewindFlag = false;
        public float DurationTime { get => mp.Info.GetDurationMs() / 1000; }
        public bool IsBuffer { get => mp.Control.IsBuffering(); }
        public bool IsSeek { get => mp.Control.IsSeeking(); }
        public float CurTime { get => mp.Control.GetCurrentTimeMs() / 1000; }
        public string VideoName { get => Path.GetFileName(mp.m_VideoPath); }

        void Awake()
        {
            mp = GetComponentInChildren<MediaPlayer>();
        }

        public void Pause()
        {
            mp.Control.Pause();
            rewindFlag = false;
        }

        public void Play()
        {
            rewindFlag = false;
            mp.Control.Play();
        }

        public void Seek(float sec)
        {
            // Seconds become milliseconds, e.g. 2.5 becomes 2500; SeekFast may land on a nearby
            // keyframe rather than the exact time.
            mp.Control.SeekFast(sec*1000);
        }

        public void Stop()
        {
            rewindFlag = false;
            mp.Control.Stop();
        }

        public bool OpenPath(string path,string path2 = "")
        {
            // Stored so VideoName can report the file name; the file opens without autoplay, so
            // Play must be called afterwards.
            mp.m_VideoPath = path;
            return mp.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
        }

        public void Rewind()
        {
            rewindFlag = true;
            mp.Control.Pause();
            // Only one rewind loop runs; an earlier one, still waiting, is stopped.
            StopAllCoroutines();
            StartCoroutine(RewindTimeline());
        }

        IEnumerator RewindTimeline()
        {
            // Starts from the position at the call: at 1.0 s, each 0.1 s tick seeks to 0.9, then
            // 0.8 and so on until t drops to zero or below, where a final Seek(0) pins the start
            // and the loop ends.
            float t = CurTime;
            Debug.Log("UI:视频开始倒播 "+CurTime);
            while (rewindFlag)
            {
                yield return new WaitForSeconds(0.1f);
                t -= 0.1f;
                Seek(t);
                if (t <= 0f)
                {
                    Seek(0);
                    rewindFlag = false;

                }
            }
            Debug.Log("UI:视频停止倒播 ");
        }

        public void SetSpeed(float spd)
        {
            mp.Control.SetPlaybackRate(spd);
        }

        public bool CanPlay()
        {
            return true;
        }
    }



}
