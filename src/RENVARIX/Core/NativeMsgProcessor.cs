/*
 * Runs the entry sequence for a scenic area. On Start it reads the request type from the native
 * message. For the begin-video type, a coroutine clears the cached video, extra-info and voice
 * lists, then fetches the area's video list. It creates the business modules, fetches the extra
 * video info, and finally sends the start road's id to the video selector. Modules are created
 * only after the video list has parsed. An empty response shows a retry dialog and stops before
 * any module exists. OnDestroy releases the modules by the names used to create them.
 */
using Animancer;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.Module.Business;
using RENVARIX.UI;

namespace RENVARIX.Core
{
    /// <summary>
    /// <para>接受VR消息，并响应视频播放</para>
    /// </summary>
    public class NativeMsgProcessor : VideoCoreBase
    {
        /// <summary>
        /// Reference time that is subtracted from Time.time in the elapsed-time log at the end of
        /// EnterScenic.
        /// </summary>
        private float curTime = 0;
        /// <summary>
        /// Written by the video-list callback: true when the body is empty. EnterScenic reads it
        /// right after that request to decide whether to stop.
        /// </summary>
        private bool cancelFlag = false;
        public NativeMsgProcessor()
        {
        }

        private void Awake()
        {

        }

        /// <summary>
        /// Opens the main panel, then creates modules by name. PlayerSwitchModule finds its
        /// TLController by type, and that component is added to this GameObject by the loader's
        /// AddComponents, so the loader must be created and its components added first.
        /// </summary>
        private void InitModules()
        {
            Singleton<UIMgr>.Instance.Open("UIMainPanel", null, UILayer.Layer1);

            GameObjectLoader gameObjectLoader = moduleMgr.CreateModule("GameObjectLoader") as GameObjectLoader;

            gameObjectLoader.AddComponents(gameObject);

            moduleMgr.CreateModule("GuideVoiceHandler");
            moduleMgr.CreateModule("TourVoiceHandler");
            moduleMgr.CreateModule("PlayerSwitchModule");
            moduleMgr.CreateModule("JoystickModule");
            moduleMgr.CreateModule("VideoSelector");
            moduleMgr.CreateModule("PayHandler");
            moduleMgr.CreateModule("VideoDownloadHandler");
            moduleMgr.CreateModule("ScenicPointButtonHandler");
            moduleMgr.CreateModule("GPSDataHandler");
            moduleMgr.CreateModule("PositionLableCreator");
            moduleMgr.CreateModule("GuideHandler");// 开启引导
            moduleMgr.CreateModule("RoadEndHandler");// 结尾处理
            moduleMgr.CreateModule("GameObjectHandler");// 显示和隐藏物体
            moduleMgr.CreateModule("GameObjectHandler");// 显示和隐藏物体
        }
        /// <summary>
        /// Names mirror those passed to CreateModule in InitModules, so both lists must change
        /// together when a module is added or removed.
        /// </summary>
        private void OnDestroy()
        {
            moduleMgr.ReleaseModule("GameObjectLoader");
            moduleMgr.ReleaseModule("GuideVoiceHandler");
            moduleMgr.ReleaseModule("TourVoiceHandler");
            moduleMgr.ReleaseModule("PlayerSwitchModule");
            moduleMgr.ReleaseModule("JoystickModule");
            moduleMgr.ReleaseModule("VideoSelector");
            moduleMgr.ReleaseModule("PayHandler");
            moduleMgr.ReleaseModule("VideoDownloadHandler");
            moduleMgr.ReleaseModule("ScenicPointButtonHandler");
            moduleMgr.ReleaseModule("GPSDataHandler");
            moduleMgr.ReleaseModule("PositionLableCreator");
            moduleMgr.ReleaseModule("GuideHandler");// 开启引导
            moduleMgr.ReleaseModule("RoadEndHandler");// 结尾处理
            moduleMgr.ReleaseModule("GameObjectHandler");// 显示和隐藏物体
            moduleMgr.ReleaseModule("GameObjectHandler");// 显示和隐藏物体
        }

        // Use this for initialization
        private void Start()
        {
            OnEnterScenic();
        }

        /// <summary>
        /// 进入景区
        /// </summary>
        private void OnEnterScenic()
        {
            // Only GoScenicBeginVideo starts the sequence, and any other type does nothing. The
            // retry button re-enters here, so the type is checked again before EnterScenic
            // restarts.
            switch (Switcher.msgObjectFromNative.type2)
            {
                case "GoScenicBeginVideo":
                    CoroutineMgr.Start(EnterScenic(data.enterScenicPara.ScenicID));
                    break;
                default:
                    break;
            }
        }

        private IEnumerator EnterScenic(long scenicID)
        {
            // Lists from a previous area are cleared before any request, so new data is not mixed
            // with old.
            data.VideoInfos.Clear();
            data.VideoExtraInfo.Clear();
            data.VoicePackageInfo.Clear();
            Debug.Log("UI:EnterScenic:" + scenicID);
            // The request is awaited, so its callback has already set cancelFlag when the check
            // after this statement runs.
            yield return WebRequestHelper._Get($"https://api.tour-service.example/scenic/resort/videos?resort_id={scenicID}", res =>
             {
                 string json = res.downloadHandler.text;
                 if (string.IsNullOrEmpty(json))
                 {
                     // Retry calls OnEnterScenic again, which starts a fresh EnterScenic
                     // coroutine. Back only logs.
                     ConfirmDialog.ShowSelect("连接失败", @"请检测网络连接", "重试", "返回", () =>
                     {
                         OnEnterScenic();

                     }, () =>
                     {
                         Debug.Log("退出了");
                     }, 570f, 300f);
                     cancelFlag = true;
                 }
                 else
                 {
                     cancelFlag = false;
                 }
                 if (cancelFlag) return;
                 // The sort uses NVideoInfo's own ordering.
                 data.VideoInfos = JsonConvert.DeserializeObject<List<NVideoInfo>>(json);
                 data.VideoInfos.Sort();
             });
            // An empty answer ends the coroutine here. No modules are created and no extra info is
            // fetched until a retry gets a body.
            if (cancelFlag) { Debug.Log("yield break"); yield break; }
            Debug.Log("force break");
            InitModules();
       
             yield return WebRequestHelper._Get($"https://api.tour-service.example/scenic/resort/video/extra?resort_id={scenicID}", res =>
             {
                 string json = res.downloadHandler.text;
                 // A failed or empty answer leaves an empty list rather than null.
                 data.VideoExtraInfo = JsonConvert.DeserializeObject<List<VideoExtraInfo>>(json) ?? new List<VideoExtraInfo>();
                  
                 Debug.Log("视频额外信息数目:" + data.VideoExtraInfo.Count);
             });

            Debug.Log("处理完成,用时：" + (UnityEngine.Time.time - curTime).ToString("f2"));


            // The returned entry's id is sent by message to the handler registered under
            // VideoSelector_SelectVideoByVideoID.
            VideoExtraInfo startVideo = data.GetScenicStartRoadInfo();
            // Without a start road there is nothing to select.
            if (startVideo == null) yield break;
            long startID = startVideo.id;
            Debug.Log("startID:" + startID);
            MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", startID);
            
        }
    }
}
