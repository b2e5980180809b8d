/*
 * Plays a clip onto a sphere mesh, forward only or, in dual mode, forward plus a second reversed
 * clip on its own sphere. Play, Rewind and Pause only store a command in inputValue. Update reads
 * it every frame and calls DoPlay, DoPause or DoRewind, which start coroutines that hand playback
 * between the two MediaPlayers. In dual mode the clips mirror each other: forward time t matches
 * reversed time duration minus t, and the running coroutine re-syncs the idle player every half
 * second. The coroutines set and poll forwardPlaying, backwardPlaying and rewindFlag to stop one
 * another.
 */
using EasyEditor;
using RenderHeads.Media.AVProVideo;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.VideoPlayer
{
    public class AVProPlayer_All : MonoBehaviour, IVideoPlayer
    {

        /// <summary>
        /// Its ApplyToMesh shows the forward player, and its MeshRenderer is switched on whenever
        /// the forward direction is visible.
        /// </summary>
        public GameObject forwardSphere;
        /// <summary>
        /// Shows the reversed player in dual mode. Its MeshRenderer is enabled only while
        /// DoDualRewind plays.
        /// </summary>
        public GameObject backwardSphere;
        //播放器
        public MediaPlayer forwardPlayer;
        /// <summary>
        /// Only the two-path OpenPath creates this player; the single-path open destroys its
        /// GameObject and creates no new one.
        /// </summary>
        public MediaPlayer backwardPlayer;
        IMediaControl forwardControl;
        IMediaControl backwardControl;
        //播放方式
        public GameObject player_File;
        public GameObject player_Url;
        /// <summary>
        /// Set while the reversed direction is active. IsBuffer, IsSeek and VideoName read it to
        /// decide which player they report on.
        /// </summary>
        public bool rewindFlag;
        /// <summary>
        /// OpenPath sets this to true only when a non-empty second path is given. It selects the
        /// single or dual code path in every command.
        /// </summary>
        public bool dual;
        /// <summary>
        /// Forward-timeline time in milliseconds, saved by Pause_Dual and DualSeek and reset to 0
        /// by Stop.
        /// </summary>
        public float pauseTime;

        /// <summary>
        /// Each direction's coroutine sets its own flag and clears the other one. Clearing a flag
        /// makes the other direction's loop exit at its next check.
        /// </summary>
        public bool forwardPlaying;
        public bool backwardPlaying;
        //播放地址
        public string url = string.Empty;
        /// <summary>
        /// Second path used by Open; leaving it empty opens in single mode.
        /// </summary>
        public string url1 = string.Empty;
        //播放速度
        public float speed = 1.0f;

        /// <summary>
        /// True when the forward path is not a URL. The dual coroutines then wait one extra frame
        /// before calling Play.
        /// </summary>
        public bool playInLocal = true;
        /// <summary>
        /// Forward clip length in seconds, rounded to whole milliseconds first: 12345.6 ms becomes
        /// 12346, then 12.346 s. It is 0 until the duration is known.
        /// </summary>
        public float DurationTime
        {
            get
            {
                float durationTime = 0;
                if (forwardPlayer != null && forwardPlayer.Info.GetDurationMs() != 0)
                {
                    durationTime = forwardPlayer.Info.GetDurationMs();
                }
                return Mathf.RoundToInt(durationTime) * 0.001F;
            }
        }
        //是否拖动
        public bool IsBuffer
        {
            // In dual mode, true if either player is seeking or cannot play yet. In single mode,
            // seeking is ignored while rewindFlag is set, because DoSingleRewind seeks every
            // frame.
            get
            {
                if (dual)
                {
                    bool forwardSeeking = false;
                    if (forwardPlayer != null)
                    {
                        forwardSeeking = forwardPlayer.Control.IsSeeking();
                    }
                    bool backwardSeeking = false;
                    if (backwardPlayer != null)
                    {
                        backwardSeeking = backwardPlayer.Control.IsSeeking();
                    }
                    bool forwardNotReady = false;
                    if (forwardPlayer != null)
                    {
                        forwardNotReady = !forwardPlayer.Control.CanPlay();
                    }
                    bool backwardNotReady = false;
                    if (backwardPlayer != null)
                    {
                        backwardNotReady = !backwardPlayer.Control.CanPlay();
                    }
                    return forwardSeeking || backwardSeeking || forwardNotReady || backwardNotReady;
                }
                else
                {
                    bool isSeeking = false;
                    if (forwardPlayer != null && !rewindFlag)
                    {
                        isSeeking = forwardPlayer.Control.IsSeeking();
                    }
                    bool notReady = false;
                    if (forwardPlayer != null)
                    {
                        notReady = !forwardPlayer.Control.CanPlay();
                    }
                    return isSeeking || notReady;
                }
            }
        }
        /// <summary>
        /// Same player choice as IsBuffer, but only seeking counts, not readiness.
        /// </summary>
        public bool IsSeek
        {
            get
            {
                if (dual)
                {
                    bool forwardSeeking = false;
                    if (forwardPlayer != null)
                    {
                        forwardSeeking = forwardPlayer.Control.IsSeeking();
                    }
                    bool backwardSeeking = false;
                    if (backwardPlayer != null)
                    {
                        backwardSeeking = backwardPlayer.Control.IsSeeking();
                    }
                    return forwardSeeking || backwardSeeking;
                }
                else
                {
                    bool isSeeking = false;
                    if (forwardPlayer != null && !rewindFlag)
                    {
                        isSeeking = forwardPlayer.Control.IsSeeking();
                    }
                    return isSeeking;
                }
            }
        }
        /// <summary>
        /// Seconds on the forward timeline. During dual backward play it is mirrored: with a
        /// duration of 60000 ms and the reversed clip at 15000 ms, it reports 45 s.
        /// </summary>
        public float CurTime
        {
            get
            {
                float nowTime = 0;
                if (dual)
                {
                    if (forwardPlaying)
                    {
                        nowTime = forwardPlayer.Control.GetCurrentTimeMs();
                    }
                    else if (backwardPlaying)
                    {
                        nowTime = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();
                    }
                    else
                    {
                        // When neither direction plays, the time saved by Pause_Dual or DualSeek is used.
                        nowTime = pauseTime;
                    }
                }
                else
                {
                    // In single mode a position of 0 ms, or no player at all, leaves nowTime at 0,
                    // which the floor below raises to 0.01.
                    if (forwardPlayer != null && forwardPlayer.Control.GetCurrentTimeMs() != 0)
                    {
                        nowTime = forwardPlayer.Control.GetCurrentTimeMs();
                    }
                }
                nowTime = nowTime * 0.001F;
                // The result is never below 0.01 s, so callers never receive 0.
                if (nowTime < 0.01F)
                {
                    nowTime = 0.01F;
                }
                return nowTime;
            }
        }
        /// <summary>
        /// File name of the clip in view: the reversed clip while rewindFlag is set in dual mode,
        /// otherwise the forward clip. It is empty when the relevant player is absent.
        /// </summary>
        public string VideoName
        {
            get
            {
                if (dual)
                {
                    string nowName = string.Empty;
                    if (forwardPlayer != null && !rewindFlag)
                    {
                        nowName = Path.GetFileName(forwardPlayer.m_VideoPath);
                    }
                    if (backwardPlayer != null && rewindFlag)
                    {
                        nowName = Path.GetFileName(backwardPlayer.m_VideoPath);
                    }
                    return nowName;
                }
                else
                {
                    string nowName = string.Empty;
                    if (forwardPlayer != null && !rewindFlag)
                    {
                        nowName = Path.GetFileName(forwardPlayer.m_VideoPath);
                    }
                    return nowName;
                }
            }
        }
        private IEnumerator Start()
        {
            yield return 0;
        }
        /// <summary>
        /// When info1 is assigned, it shows CurTime every frame.
        /// </summary>
        public Text info0;
        public Text info1;
        // Update is called once per frame
        void Update()
        {
            if (info1 != null)
            {
                info1.text = CurTime.ToString();
            }
            // The stored command is re-applied every frame. DoPlay and DoRewind start nothing once
            // their direction's flag is set. Because inputValue starts at 0, DoPause runs from the
            // first frame, and in dual mode its Pause_Dual finds nothing to do once both flags are
            // clear.
            if (inputValue > 0)
            {
                DoPlay();
            }
            else if (inputValue == 0)
            {
                DoPause();
            }
            else if (inputValue < 0)
            {
                DoRewind();
            }
        }
        /// <summary>
        /// Inspector button that opens url and url1; an empty url1 gives single mode.
        /// </summary>
        [Inspector]
        void Open()
        {
            OpenPath(url, url1);
        }
        /// <summary>
        /// 播放单路视频
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool OpenPath(string path)
        {
            // Stops, closes and destroys both previous players before creating a new one, so a
            // reopen never leaves an old player running.
            dual = false;
            bool success = false;
            //播放正向
            if (forwardPlayer != null)
            {
                forwardPlayer.Control.Stop();
                forwardPlayer.Control.CloseVideo();
                Destroy(forwardPlayer.gameObject);
            }

            //播放反向
            if (backwardPlayer != null)
            {
                backwardPlayer.Control.Stop();
                backwardPlayer.Control.CloseVideo();
                Destroy(backwardPlayer.gameObject);
            }
            // Any path containing "http" gets the URL prefab and marks playback as non-local.
            if (IsUrl(path))
            {
                forwardPlayer = Instantiate(player_Url).GetComponent<MediaPlayer>();
                forwardPlayer.name = "ForwardUrlPlayer";
                playInLocal = false;
            }
            else
            {
                forwardPlayer = Instantiate(player_File).GetComponent<MediaPlayer>();
                forwardPlayer.name = "ForwardFilePlayer";
                playInLocal = true;
            }

            // Either prefab opens the path as an absolute path or URL without auto-play. The
            // sphere is bound only when the open call succeeds.
            if (forwardPlayer.name == "ForwardUrlPlayer")
            {
                bool suc = forwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
                if (suc)
                {
                    success = true;
                    forwardSphere.GetComponent<ApplyToMesh>().Player = forwardPlayer;
                }
            }
            else if (forwardPlayer.name == "ForwardFilePlayer")
            {
                bool suc = forwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
                if (suc)
                {
                    success = true;
                    forwardSphere.GetComponent<ApplyToMesh>().Player = forwardPlayer;
                }
            }
            // Looping and auto-start are turned off so playback begins only through Play. SetSpeed
            // applies the stored rate to the new player.
            forwardPlayer.Control.SetLooping(false);
            forwardPlayer.m_AutoStart = false;
            SetSpeed(speed);
            return success;
        }
        /// <summary>
        /// 双路视频播放
        /// </summary>
        /// <param name="path"></param>
        /// <param name="path1"></param>
        /// <returns></returns>
        public bool OpenPath(string path, string path1)
        {
            // A null or empty second path falls back to single mode.
            if (string.IsNullOrEmpty(path1))
            {
                return OpenPath(path);
            }
            dual = true;
            bool success = false;
            string path_r = path1;
            Debug.Log("path_r = " + path_r);

            //播放正向
            if (forwardPlayer != null)
            {
                forwardPlayer.Control.Stop();
                forwardPlayer.Control.CloseVideo();
                Destroy(forwardPlayer.gameObject);
            }

            //播放反向
            if (backwardPlayer != null)
            {
                backwardPlayer.Control.Stop();
                backwardPlayer.Control.CloseVideo();
                Destroy(backwardPlayer.gameObject);
            }
            // Forward and reversed players are chosen independently, so one path can be a URL and
            // the other a file. playInLocal follows the forward path only.
            if (IsUrl(path))   //是一个Url
            {
                forwardPlayer = Instantiate(player_Url).GetComponent<MediaPlayer>();
                forwardPlayer.name = "ForwardUrlPlayer";
                playInLocal = false;
            }
            else//是文件路径
            {
                forwardPlayer = Instantiate(player_File).GetComponent<MediaPlayer>();
                forwardPlayer.name = "ForwardFilePlayer";
                playInLocal = true;
            }

            if (IsUrl(path_r))   //是一个Url
            {
                backwardPlayer = Instantiate(player_Url).GetComponent<MediaPlayer>();
                backwardPlayer.name = "BackwardUrlPlayer";
            }
            else//是文件路径
            {
                backwardPlayer = Instantiate(player_File).GetComponent<MediaPlayer>();
                backwardPlayer.name = "BackwardFilePlayer";
            }

            if (forwardPlayer.name == "ForwardUrlPlayer")
            {
                bool suc = forwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
                if (suc)
                {
                    success = true;
                    forwardSphere.GetComponent<ApplyToMesh>().Player = forwardPlayer;
                }
            }
            else if (forwardPlayer.name == "ForwardFilePlayer")
            {
                bool suc = forwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
                if (suc)
                {
                    success = true;
                    forwardSphere.GetComponent<ApplyToMesh>().Player = forwardPlayer;
                }
            }
            // success becomes true if either clip opens, even when the other one fails.
            if (backwardPlayer.name == "BackwardUrlPlayer")
            {
                bool suc = backwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path_r, false);
                if (suc)
                {
                    success = true;
                    backwardSphere.GetComponent<ApplyToMesh>().Player = backwardPlayer;
                }
            }
            else if (backwardPlayer.name == "BackwardFilePlayer")
            {
                bool suc = backwardPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path_r, false);
                if (suc)
                {
                    success = true;
                    backwardSphere.GetComponent<ApplyToMesh>().Player = backwardPlayer;
                }
            }
            forwardPlayer.Control.SetLooping(false);
            backwardPlayer.Control.SetLooping(false);
            forwardPlayer.m_AutoStart = false;
            backwardPlayer.m_AutoStart = false;
            // dual is already true here, so the stored speed reaches both players.
            SetSpeed(speed);


            // Parks the reversed clip at the mirror of forward time 0. The duration can still be 0
            // right after opening; DoDualPlay and DoDualRewind wait for it to become known.
            backwardPlayer.Control.Seek(forwardPlayer.Info.GetDurationMs());

            return success;
        }
        /// <summary>
        /// Command read by Update every frame: positive plays forward, 0 pauses, negative rewinds.
        /// Setting it directly has the same effect as calling Play, Pause or Rewind.
        /// </summary>
        public int inputValue;
        /// <summary>
        /// 正向播放
        /// </summary>
        public void Play()
        {
            // Only records the command; playback starts in the next Update.
            inputValue = 1;
        }
        /// <summary>
        /// 正向播放
        /// </summary>
        public void DoPlay()
        {
            // Refuses to start within 0.3 s of the forward clip's end. For example, with a
            // duration of 10000 ms and a position of 9800 ms, 200 ms is left, 0.2 ≤ 0.3, and
            // nothing happens.
            float restTime = forwardPlayer.Info.GetDurationMs() - forwardPlayer.Control.GetCurrentTimeMs();
            if (restTime * 0.001F <= 0.3f)
            {
                return;
            }
            if (!forwardPlaying)
            {
                if (!dual)
                {
                    StartCoroutine(SinglePlay());
                }
                else
                {
                    StartCoroutine(DoDualPlay());
                }
            }
        }
        /// <summary>
        /// 正向播放单视频
        /// </summary>
        /// <returns></returns>
        IEnumerator SinglePlay()
        {
            // Clears backwardPlaying first, so a running DoSingleRewind loop ends at its next
            // check. The end check is repeated after the frame wait because the position may move
            // meanwhile.
            backwardPlaying = false;
            yield return 0;
            forwardPlaying = true;
            rewindFlag = false;

            float restTime = forwardPlayer.Info.GetDurationMs() - forwardPlayer.Control.GetCurrentTimeMs();
            if (restTime * 0.001F <= 0.3f)
            {
                yield break;
            }
            forwardPlayer.Control.Play();
            // Single mode never shows the backward sphere.
            forwardSphere.GetComponent<MeshRenderer>().enabled = true;
            backwardSphere.GetComponent<MeshRenderer>().enabled = false;
        }
        /// <summary>
        /// 正向播放双视频
        /// </summary>
        /// <returns></returns>
        IEnumerator DoDualPlay()
        {
            // Set before yielding, so the next frame's DoPlay does not start a second coroutine.
            // It also makes DoDualRewind's loop exit.
            forwardPlaying = true;
            yield return 0;

            // The mirror arithmetic below needs a known duration, so this waits for it.
            while (forwardPlayer.Info.GetDurationMs() == 0)
            {
                yield return 0;
            }
            // Converts the reversed position to forward time and stops the reversed player. With a
            // duration of 60000 and the reversed clip at 20000, the forward clip seeks to 40000.
            if (backwardPlaying)
            {
                float restTime = 0f;
                restTime = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();
                backwardPlayer.Control.Stop();
                forwardPlayer.Control.Seek(restTime);
            }
            // Playback starts only after the seek has finished and the player reports it can play.
            while (forwardPlayer.Control.IsSeeking())
            {
                yield return 0;
            }
            while (!forwardPlayer.Control.CanPlay())
            {
                yield return 0;
            }
            float restTime1 = 0;
            restTime1 = forwardPlayer.Info.GetDurationMs() - forwardPlayer.Control.GetCurrentTimeMs();
            if (restTime1 * 0.001f <= 0.3f)
            {
                yield break;
            }
            // Local files get one extra frame before Play.
            if (playInLocal)
            {
                yield return 0;
            }
            forwardPlayer.Control.Play();
            forwardSphere.GetComponent<MeshRenderer>().enabled = true;
            backwardSphere.GetComponent<MeshRenderer>().enabled = false;
            rewindFlag = false;
            backwardPlaying = false;
            float t = 0;
            // While forward play lasts, every 0.5 s of frame time the reversed clip is fast-seeked
            // to the mirrored position, so a switch to rewind starts near the current point. The
            // loop ends when pause clears forwardPlaying or rewind sets backwardPlaying.
            while (!backwardPlaying && forwardPlaying)
            {
                if (t < 0.5f)
                {
                    t += Time.deltaTime;
                    yield return 0;
                }
                else
                {
                    float oppositeTime = forwardPlayer.Info.GetDurationMs() - forwardPlayer.Control.GetCurrentTimeMs();
                    backwardPlayer.Control.SeekFast(oppositeTime);
                    t = 0;
                }
            }
        }
        /// <summary>
        /// 反向播放
        /// </summary>
        public void Rewind()
        {
            inputValue = -1;
        }
        /// <summary>
        /// 反向播放
        /// </summary>
        public void DoRewind()
        {
            // Refuses within 0.3 s of the start. The forward clip holds that time in both modes;
            // single mode has no reversed clip, and right after a dual open it is parked before the
            // duration is known.
            float restTime = forwardPlayer.Control.GetCurrentTimeMs();
            if (restTime * 0.001F <= 0.3f)
            {
                return;
            }
            // Starts only when the reversed direction is not already running.
            if (!backwardPlaying)
            {
                if (!dual)
                {
                    StartCoroutine(DoSingleRewind());
                }
                else
                {
                    StartCoroutine(DoDualRewind());
                }
            }
        }
        /// <summary>
        /// Imitates reverse play by pausing the forward clip and seeking it back by frame time ×
        /// speed each frame. At 60 fps and speed 2 that is about 33 ms per frame. The loop ends at
        /// 0, or when pause, play or a seek clears backwardPlaying.
        /// </summary>
        IEnumerator DoSingleRewind()
        {
            backwardPlaying = true;
            rewindFlag = true;
            forwardPlayer.Control.Pause();
            // With no reversed clip in single mode, the forward sphere stays in view.
            forwardSphere.GetComponent<MeshRenderer>().enabled = true;
            backwardSphere.GetComponent<MeshRenderer>().enabled = false;
            float seekSingleTime = forwardPlayer.Control.GetCurrentTimeMs();
            forwardPlaying = false;
            while (seekSingleTime > 0 && backwardPlaying)
            {
                seekSingleTime -= Time.deltaTime * 1000 * speed;
                forwardPlayer.Control.Seek(seekSingleTime);
                yield return 0;
            }
        }
        IEnumerator DoDualRewind()
        {
            // Set before yielding, so the next frame's DoRewind starts no duplicate and
            // DoDualPlay's loop exits.
            backwardPlaying = true;
            yield return 0;

            while (forwardPlayer.Info.GetDurationMs() == 0)
            {
                yield return 0;
            }
            // Converts forward time to reversed time and stops the forward player. With a duration
            // of 60000 and the forward clip at 45000, the reversed clip seeks to 15000.
            if (forwardPlaying)
            {
                float restTime = 0f;
                restTime = forwardPlayer.Info.GetDurationMs() - forwardPlayer.Control.GetCurrentTimeMs();
                forwardPlayer.Control.Stop();
                backwardPlayer.Control.Seek(restTime);
            }
            while (backwardPlayer.Control.IsSeeking())
            {
                yield return 0;
            }
            while (!backwardPlayer.Control.CanPlay())
            {
                yield return 0;
            }
            float restTime1 = 0;
            // This is the forward-timeline position, so rewind refuses within 0.3 s of the forward
            // start.
            restTime1 = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();
            if (restTime1 * 0.001F <= 0.3)
            {
                yield break;
            }
            if (playInLocal)
            {
                yield return 0;
            }
            backwardPlayer.Control.Play();
            forwardSphere.GetComponent<MeshRenderer>().enabled = false;
            backwardSphere.GetComponent<MeshRenderer>().enabled = true;
            rewindFlag = true;
            forwardPlaying = false;
            float t = 0;
            // While rewinding, every 0.5 s the forward clip is fast-seeked to the mirrored point,
            // so a later Play or pause starts near there.
            while (!forwardPlaying && backwardPlaying)
            {
                if (t < 0.5f)
                {
                    t += Time.deltaTime;
                    yield return 0;
                }
                else
                {
                    float oppositeTime = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();
                    forwardPlayer.Control.SeekFast(oppositeTime);
                    t = 0;
                }
            }
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            inputValue = 0;
        }
        public void DoPause()
        {
            // In single mode both branches pause the forward player, because single rewind also
            // drives only that player. Clearing backwardPlaying ends DoSingleRewind's loop.
            if (!dual)
            {
                if (forwardPlaying)
                {
                    forwardPlayer.Control.Pause();
                    forwardPlaying = false;
                }
                if (backwardPlaying)
                {
                    forwardPlayer.Control.Pause();
                    backwardPlaying = false;
                }
                rewindFlag = false;
            }
            else
            {
                StartCoroutine(Pause_Dual());
            }
        }
        /// <summary>
        /// 双通道暂停播放
        /// </summary>
        /// <returns></returns>
        IEnumerator Pause_Dual()
        {
            if (forwardPlaying)
            {
                pauseTime = forwardPlayer.Control.GetCurrentTimeMs();
                forwardPlaying = false;
                // Waits one frame so the running sync loop ends before the final times are read.
                yield return 0;
                pauseTime = forwardPlayer.Control.GetCurrentTimeMs();
                forwardPlayer.Control.Pause();
                // Parks the reversed clip at the mirror of the pause time, so either direction can
                // resume from the same point.
                backwardPlayer.Control.Seek(forwardPlayer.Info.GetDurationMs() - pauseTime);
            }
            if (backwardPlaying)
            {
                // Converts the reversed position to forward time. With a duration of 60000 and the
                // reversed clip at 10000, pauseTime becomes 50000 and the forward clip seeks
                // there.
                pauseTime = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();
                backwardPlaying = false;
                yield return 0;

                pauseTime = forwardPlayer.Info.GetDurationMs() - backwardPlayer.Control.GetCurrentTimeMs();

                backwardPlayer.Control.Pause();
                forwardPlayer.Control.Seek(pauseTime);
            }
            rewindFlag = false;
        }
        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sec">单位（秒）</param>
        public void Seek(float sec)
        {
            // sec is in seconds; both helpers multiply it by 1000.
            if (!dual)
            {
                SingleSeek(sec);
            }
            else
            {
                DualSeek(sec);
            }
        }
        /// <summary>
        /// 单通道拖动
        /// </summary>
        void SingleSeek(float sec)
        {
            // Clears both flags. If the stored command is still play or rewind, the next Update
            // restarts that direction from the new position.
            forwardPlayer.Control.Seek(sec * 1000);
            forwardPlaying = false;
            backwardPlaying = false;
        }
        /// <summary>
        /// 双通道拖动
        /// </summary>
        /// <param name="sec"></param>
        void DualSeek(float sec)
        {
            // Seeks both clips to mirrored points and pauses them: 12 s in a 60000 ms clip gives
            // forward 12000 and reversed 48000. pauseTime stores 12000 for CurTime.
            forwardPlayer.Control.Seek(sec * 1000);
            backwardPlayer.Control.Seek(forwardPlayer.Info.GetDurationMs() - sec * 1000);
            pauseTime = sec * 1000;
            forwardPlaying = false;
            backwardPlaying = false;
            forwardPlayer.Control.Pause();
            backwardPlayer.Control.Pause();
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            forwardPlayer.Control.Stop();
            if (dual)
            {
                backwardPlayer.Control.Stop();
            }
            rewindFlag = false;
            forwardPlaying = false;
            backwardPlaying = false;
            pauseTime = 0;
            // Clears the command, so Update does not start playback again.
            inputValue = 0;
        }



        /// <summary>
        /// The reversed player gets the rate only in dual mode. The stored speed also scales the
        /// single-mode rewind step.
        /// </summary>
        public void SetSpeed(float spd)
        {
            forwardPlayer.Control.SetPlaybackRate(spd);
            if (dual)
            {
                backwardPlayer.Control.SetPlaybackRate(spd);
            }
            speed = spd;
        }
        /// <summary>
        /// Cycles 1 → 2 → 3 → 1. Any other stored speed is left unchanged.
        /// </summary>
        public void SetSpeed()
        {
            if (speed == 1)
            {
                SetSpeed(2);
            }
            else if (speed == 2)
            {
                SetSpeed(3);
            }
            else if (speed == 3)
            {
                SetSpeed(1);
            }

        }
        /// <summary>
        /// 是否可以播放
        /// </summary>
        /// <returns></returns>
        public bool CanPlay()
        {
            // The opposite of IsBuffer: true once the clips are ready and not seeking.
            return !IsBuffer;
        }
        /// <summary>
        /// Any string containing "http" anywhere, case-sensitive, counts as a URL. A null argument
        /// throws.
        /// </summary>
        [Inspector]
        public static bool IsUrl(string str)
        {
            bool isUrl = false;
            if (str.Contains("http"))
            {
                isUrl = true;
            }
            return isUrl;
        }
        /// <summary>
        /// Inserts "_r" before the last extension: "a/clip.mp4" becomes "a/clip_r.mp4". Characters
        /// are collected from the end up to the first '.', and the rest form the stem. With no '.',
        /// everything lands in the extension list, so "clip" becomes "_rclip" and "" becomes "_r".
        /// </summary>
        public static string GetSecondUrl(string str)
        {
            List<char> stem = new List<char>();
            List<char> extension = new List<char>();
            bool getSecondStr = false;
            if (str != string.Empty)
            {
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    if (getSecondStr == false)
                    {
                        if (str[i] != '.')
                        {
                            extension.Add(str[i]);
                        }
                        else
                        {
                            getSecondStr = true;
                            extension.Add('.');
                        }
                    }
                    else
                    {
                        stem.Add(str[i]);
                    }
                }
            }
            stem.Reverse();
            extension.Reverse();
            string secondStr = new string(stem.ToArray()) + "_r" + new string(extension.ToArray());
            return secondStr;
        }
    }
}
