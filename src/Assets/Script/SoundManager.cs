/*
 * Plays a voice track and a looping background track through two AVPro MediaPlayer objects, each
 * instantiated from the "MediaPlayer" resource on first use and kept in static fields. Starting,
 * replaying or resuming the voice pauses the background, and stopping, pausing or finishing it
 * plays the background again. A coroutine on the voice player polls for the end of the voice and
 * raises OnVoiceFinished. The background on/off setting is kept in PlayerPrefs and applied as
 * volume 1 or 0.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using RenderHeads.Media.AVProVideo;

namespace Assets.Script
{
    /// <summary>
    /// 声音播放管理器，由于用到的都是URL，并且本项目不会直接使用AudioClip，在本类只归纳所有需要调用的API
    /// </summary>
    public class SoundManager
    {
        //引用的MediaPlayer，用于控制播放暂停等
        static MediaPlayer voicePlayer;
        /// <summary>
        /// Only PlayBGM creates it, and every voice method checks it before pausing or playing it,
        /// so voice works with no background started.
        /// </summary>
        static MediaPlayer bgmPlayer;
        //判断是否在播放的标识，检测音频播放完成会用到
        static bool playFlag;

        public static event Action OnVoiceStart;

        /// <summary>
        /// Raised by StopVoice and PauseVoice; a voice that plays to its end raises OnVoiceFinished
        /// instead.
        /// </summary>
        public static event Action OnVoiceEnd;

        public static event Action OnVoiceFinished;

        static string curVoice = string.Empty;

        /// <summary>
        /// PlayBGM compares against it so that asking for the current track again does not reopen
        /// it.
        /// </summary>
        public static string curBGM = string.Empty;

        static bool isBgmOn;
        public static bool IsBgmOn
        {
            get
            {
                // With no saved value the default 1 counts as on, and the cached field is
                // refreshed from PlayerPrefs on every read.
                isBgmOn = PlayerPrefs.GetInt("IsBgmOn", 1) == 1 ? true : false;
                return isBgmOn;
            }
            set
            {
                // Only a change is saved, announced through OnBgmMute and applied to the volume; the
                // getter reads the saved setting first.
                if (IsBgmOn == value)
                    return;

                isBgmOn = value;
                PlayerPrefs.SetInt("IsBgmOn", (value ? 1 : 0));

                if (OnBgmMute != null)
                {
                    OnBgmMute(value);
                }

                if (value)
                {
                    if (bgmPlayer)
                    {
                        bgmPlayer.Control.SetVolume(1);
                    }
                }
                else
                {
                    if (bgmPlayer)
                    {
                        bgmPlayer.Control.SetVolume(0);
                    }
                }
            }
        }
        public static event Action<bool> OnBgmMute;

        //音频循环播放的协程
        static IEnumerator SoundLoop()
        {
            // The end is noticed only at the next check, so a 3.2 s voice started at time 0 is
            // reported at about 3.5 s, after the checks at 0.5, 1.0 … 3.0 s find it unfinished.
            while (playFlag)
            {
                yield return new WaitForSeconds(0.5f);//所有协程都是这个规则，0.5s以下的延迟可能会不太准

                //每0.5检测音频是否播放完毕，播放完则触发事件.Finished Event会很快状态重置，所以根本无法Debug
                if (voicePlayer.Control.IsFinished())//IsFinished 在播完之后会立即检测到播完状态，这样播完的瞬间把flag设置为flase，Corontine就会停止，不会重复触发Event
                {
                    playFlag = false;
                    // The background paused when the voice began is played again before listeners
                    // hear about the finish.
                    if (bgmPlayer)
                        bgmPlayer.Control.Play();
                    else
                        Debug.Log("没找到bgmPlayer");
                    if (OnVoiceFinished != null)
                    {
                        OnVoiceFinished();
                    }
                }
            }

            yield break;
        }


        /// <summary>
        /// The voice opens with the third argument true and no Play call follows, while PlayBGM
        /// passes false and calls Play. Stopping coroutines first ends the polling loop of any
        /// earlier voice.
        /// </summary>
        public static void PlayVoice(string path)
        {
            if (voicePlayer == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("MediaPlayer"));
                voicePlayer = go.GetComponent<MediaPlayer>();
            }
            //停止原来的音频
            voicePlayer.StopAllCoroutines();
            curVoice = path;
            //播放音频
            voicePlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
            playFlag = true;
            //启动音频循环，主要为了检测播放完毕
            voicePlayer.StartCoroutine(SoundLoop());

            if (OnVoiceStart != null)
            {
                OnVoiceStart();
            }
            if (bgmPlayer)
            {
                bgmPlayer.Control.Pause();
            }
        }


        //播放当前音频（可以复制原来的音频）
        public static void ReplayVoice()
        {
            // Stop then Play restarts from the beginning, with a new loop to detect the end.
            // OnVoiceStart is not raised.
            if (voicePlayer == null)
                return;
            voicePlayer.StopAllCoroutines();
            voicePlayer.Control.Stop();
            voicePlayer.Control.Play();
            playFlag = true;
            voicePlayer.StartCoroutine(SoundLoop());
            if (bgmPlayer)
            {
                bgmPlayer.Control.Pause();
            }
        }

        /// <summary>
        /// Does nothing before the first PlayVoice has created the voice player.
        /// </summary>
        public static void StopVoice()
        {
            if (voicePlayer == null)
                return;
            voicePlayer.Control.Stop();

            if (OnVoiceEnd != null)
            {
                OnVoiceEnd();
            }
            if (bgmPlayer)
            {
                bgmPlayer.Control.Play();
            }
        }

        /// <summary>
        /// Stopping coroutines first halts polling, so a paused voice is not reported finished;
        /// ResumeVoice starts a new loop.
        /// </summary>
        public static void PauseVoice()
        {
            if (voicePlayer == null)
                return;
            //暂停音频
            voicePlayer.StopAllCoroutines();
            voicePlayer.Control.Pause();
            if (OnVoiceEnd != null)
            {
                OnVoiceEnd();
            }

            if (bgmPlayer)
            {
                bgmPlayer.Control.Play();
            }
        }

        public static void ResumeVoice()
        {
            if (voicePlayer == null)
                return;
            //恢复音频，并且启动音频循环
            playFlag = true;
            voicePlayer.StartCoroutine(SoundLoop());
            voicePlayer.Control.Play();

            if (OnVoiceStart != null)
            {
                OnVoiceStart();
            }
            if (bgmPlayer)
            {
                bgmPlayer.Control.Pause();
            }
        }

        //判断是不是正在播放，一般可以通过事件处理代替
        public static bool IsVoicePlaying
        {
            get
            {
                if (voicePlayer == null)
                    return false;

                return voicePlayer.Control.IsPlaying();
            }
        }

        //--------------------------------背景音乐播放部分，流程类似音频播放
        public static void PlayBGM(string path)
        {

            Debug.Log("UI:<color=red>BGM_URL:</color>" + path);
            // Returns early on a null or empty path, or on the track already in curBGM.
            if (curBGM.Equals(path) || String.IsNullOrEmpty(path))
                return;
            if (bgmPlayer == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("MediaPlayer"));
                bgmPlayer = go.GetComponent<MediaPlayer>();
            }
            curBGM = path;
            bgmPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
            // The saved on/off setting is applied to each new track, so a muted background stays
            // silent after a track change.
            bgmPlayer.Control.SetVolume(IsBgmOn == true ? 1 : 0);
            bgmPlayer.Control.Play();
            bgmPlayer.Control.SetLooping(true);
        }

        /// <summary>
        /// Restarts the track from the beginning; curBGM is kept, so PlayBGM with the same path is
        /// still ignored.
        /// </summary>
        public static void ReplayBGM()
        {
            if (bgmPlayer == null)
                return;
            bgmPlayer.Control.Stop();
            bgmPlayer.Control.Play();
        }

        public static void StopBGM()
        {
            if (bgmPlayer == null)
                return;
            bgmPlayer.Control.Stop();
        }

        //获取音频clip，Item4 - Input本地化模块：本类完全用不到Clip，返回Clip放在缓存中增加耗费的资源
        private static IEnumerator GetAudioClip(string path)
        {
            yield return 0;

            string pre = "file://";
            if (path.Contains("http://"))
                pre = string.Empty;
            using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(pre + path, AudioType.MPEG))
            {
                yield return uwr.SendWebRequest();

                if (uwr.isNetworkError)
                {
                    Debug.LogError(uwr.error);
                    yield break;
                }
                AudioClip clip = DownloadHandlerAudioClip.GetContent(uwr);
            }
        }
    }

}
