/*
 * Drives the PlayableDirector fetched in Start. OpenPath loads a timeline asset named after the
 * path's file name from a bundle path. It binds the four character and camera objects from the
 * GameObjectLoader module, enables their Animators and sets the static timelineReady flag. Play,
 * Pause and Stop pass through to the director, while Rewind runs a coroutine that steps time
 * backward until rewindFlag is cleared or time hits zero. Resume picks between playing and
 * rewinding from PlayerState.ForwardPlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using RENVARIX.Module;
using RENVARIX.Module.Business;

namespace RENVARIX.Core.Timeline
{
    public class TimelinePlayer : VideoCoreBase, ITimelinePlayer
    {
        #region 接口
        public double CurTime
        {
            get
            {
                return tlMain.time;
            }
            set
            {
                // Values below 0.01, negatives included, become 0.02: for example 0.005 gives
                // 0.02, while 0.5 stays 0.5. Evaluate then applies the frame at once, even while
                // paused.
                if (value < 0.01)
                {
                    tlMain.time = 0.02;
                }
                else
                {
                    tlMain.time = value;
                }
                tlMain.Evaluate();
            }
        }

        public void OpenPath(string path)
        {
            // In native test mode, the link is rewritten to plain http on the test host before
            // loading.
            if (Switcher.useNativeTestTimeline)
            {
                path = path.Replace("https://", "http://").Replace("oss.media.example", "www.config.example/tland");
            }
            Debug.Log("======>=====>tlpath:" + path);
            string tlAssetName = System.IO.Path.GetFileNameWithoutExtension(path);
            curabTime = Time.time;
            // timelineReady is static, so every TimelinePlayer sees it false until a load callback
            // sets it true again.
            timelineReady = false;
            TimelineHelper.AddTimelineBundle(this.gameObject, tlAssetName, path, (p) =>
            {
                if (tlCache.Length != 4)
                {
                    Debug.LogError("Timeline需要4个物体,不含Arrow,请检查");
                    return;
                }
                // The timeline's binding keys must match these four names: char0 and cam0 take the
                // forward objects, and char1 and cam1 the backward ones.
                p.SetBinding("char0", tlCache[0]);
                p.SetBinding("char1", tlCache[1]);
                p.SetBinding("cam0", tlCache[2]);
                p.SetBinding("cam1", tlCache[3]);

                for (int i = 0; i < tlCache.Length; i++)
                {
                    // Animators start only after the bindings are set; objects without one are
                    // skipped.
                    var anim = tlCache[i].GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.enabled = true;//开始播放动画
                    }
                }
                timelineReady = true;
                Debug.Log("UI:Timeline读取成功!  AssetID:" + tlAssetName + "  用时(s) :" + (Time.time - curabTime).ToString("F1"));
            });
        }

        public void Pause()
        {
            tlMain.Pause();
            // Pause, Play and Stop each clear rewindFlag, which ends a running rewind coroutine at
            // its next loop check.
            rewindFlag = false;
        }

        public void Play()
        {
            tlMain.Play();
            rewindFlag = false;
        }

        public void Seek(float t)
        {
            // Unlike CurTime, sets time without clamping or evaluating, so the change shows only
            // when the director next evaluates.
            tlMain.time = t;
        }

        public void Stop()
        {
            tlMain.Stop();
            rewindFlag = false;
        }

        /// <summary>
        /// 手动恢复 播放
        /// </summary>
        public void Resume()
        {
            // ForwardPlay holds the direction last chosen (the TimelineState classes set it), so
            // resuming keeps that direction.
            if (PlayerState.ForwardPlay)
            {
                tlMain.Resume();
            }
            else
            {
                Rewind();
            }
        }
        public void Rewind()
        {
            rewindFlag = true;
            // A rewind still running is replaced, so time steps back once a frame.
            if (rewinding != null) StopCoroutine(rewinding);
            rewinding = StartCoroutine(RewindTimeline());
        }

        public static bool timelineReady = false;//是否读取成功
        #endregion
        #region 私有API

        internal PlayableDirector tlMain;//timeline导演

        GameObject[] caches;//缓存物体
        /// <summary>
        /// Built on first read and then reused; its order decides which object OpenPath binds to
        /// each key.
        /// </summary>
        protected GameObject[] tlCache
        {
            get
            {
                if (caches == null)
                {
                    var loader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    caches = new GameObject[4];
                    caches[0] = loader.forwardChar;//正向人物
                    caches[1] = loader.backwardChar;//反向人物
                    caches[2] = loader.forwardCam;//正向相机
                    caches[3] = loader.backwardCam;//反向相机
                }
                return caches;
            }
        }
        /// <summary>
        /// 正向的 视频玩家
        /// </summary>
        GameObject forwardChar;
        private GameObject ForwardChar
        {
            get
            {
                if (forwardChar == null)
                {
                    var loader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    forwardChar = loader.forwardChar;//正向人物
                }
                return forwardChar;
            }
        }

        /// <summary>
        /// 正向的相机
        /// </summary>
        private GameObject forwardCam;
        GameObject ForwardCam
        {
            get
            {
                if (forwardCam == null)
                {
                    var loader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    forwardCam = loader.forwardCam;//正向相机
                }
                return forwardCam;
            }
        }
        /// <summary>
        /// 反向的角色
        /// </summary>
        GameObject backwardChar;
        GameObject BackwardChar
        {
            get
            {
                if (backwardChar == null)
                {
                    var loader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    backwardChar = loader.backwardChar;//反向人物
                }
                return backwardChar;
            }
        }
        /// <summary>
        /// 反向的相机
        /// </summary>
        GameObject backwardCam;
        GameObject BackwardCam
        {
            get
            {
                if (backwardCam == null)
                {
                    var loader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    backwardCam = loader.backwardCam;//反向相机
                }
                return backwardCam;
            }
        }
        void Start()
        {
            tlMain = GetComponent<PlayableDirector>();
        }

        float curabTime;
        bool rewindFlag;//是不是在倒播
        Coroutine rewinding;
        /// <summary>
        /// Each pass waits about one frame, then moves time back by that frame's deltaTime, so
        /// rewind runs at about real-time speed (about 0.0167 s per frame at 60 fps). Dropping
        /// below zero clamps time to 0, evaluates and ends the loop.
        /// </summary>
        IEnumerator RewindTimeline()
        {
            while (rewindFlag)
            {
                yield return new WaitForSeconds(0.001f * Time.deltaTime);
                tlMain.time -= 1f * Time.deltaTime;
                tlMain.Evaluate();
                if (tlMain.time < 0)
                {
                    tlMain.time = 0;
                    tlMain.Evaluate();
                    rewindFlag = false;
                }
            }
            Debug.Log("UI:停止倒播 ");
        }
        #endregion
    }
}
