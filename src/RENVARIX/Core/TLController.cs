/*
 * Drives a route video together with a timeline player and a timeline event processor, and opens
 * clips in answer to MsgCenter messages. OpenPath and OpenSeek take a signed video ID whose sign
 * gives the direction. They update the shared statics such as currentVideoID and curVideoInfo,
 * send the turn message, and load the events and timeline. They then start a coroutine that opens
 * the file, waits until the duration and the timeline are ready, nudges playback and sets
 * autoSwitchVideo again. While that flag is set, AutoSwitchDefaultVideo jumps to the default
 * neighbouring clip and counts a passed scenic point. GoUp, GoDown and Pause go through the state
 * object that TurnForward picks.
 */
using Animancer;
using Assets.Script;
using Assets.Script.VideoPlayer;
using InfinityCode.OnlineMapsExamples;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.Core.Timeline;
using RENVARIX.Core.Timeline.Event;
using RENVARIX.Data;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI;

/// <summary>
/// Lets every component on the controller's GameObject react to a change of direction;
/// TurnForward(object) calls it on each one that implements it, this controller included.
/// </summary>
public interface ITurnState
{

    void TurnForward(bool forward);
}

namespace RENVARIX.Core
{
    /// <summary>
    /// 控制管理所有组件
    /// 处理数据交互
    /// </summary>
    public class TLController : VideoCoreBase, ITurnState, IUseMsg
    {
        #region 公共资源

        /// <summary>
        /// 当前播放视频ID
        /// </summary>
        public static long currentVideoID = 0;//马上进来的视频需要视频ID
        /// <summary>
        /// Compared with the next clip's video_url in OpenPath, so a request for the clip already
        /// open returns early; OpenSeek overwrites it without that check.
        /// </summary>
        public string lastOpenPath = string.Empty;//马上进来的视频要标记路径
        /// <summary>
        /// Supplies the default next and previous video IDs and the timeline events of the open
        /// clip; AutoSwitchDefaultVideo reads it without a null check, so it must be set by an open
        /// first.
        /// </summary>
        public static RENVARIX.Data.VideoExtraInfo curVideoInfo;
        /// <summary>
        /// Cleared as soon as an automatic switch fires and set again only at the end of an open
        /// coroutine, so each opened clip triggers at most one automatic switch.
        /// </summary>
        public static bool autoSwitchVideo;
        //资源引用
        public static GPSRoute gpsRoute;
        /// <summary>
        /// When it has subscribers, OpenPath calls them instead of sending the GPS route message.
        /// </summary>
        public static event System.Action OnVideoSwitch;
        /// <summary>
        /// While Stop, Update does not sync the timeline, and the open coroutines skip stopping the
        /// player.
        /// </summary>
        public static JoystickSate ControlState = JoystickSate.Stop;


        //控件引用
        private UnityEngine.UI.Text testTime;

        //逻辑对象
        public Assets.Script.VideoPlayer.IVideoPlayer videoPlayer;
        public RENVARIX.Core.Timeline.ITimelinePlayer timelinePlayer;
        private Timeline.Event.TimelineEventProcessor tlProcessor;

        //状态机对象
        private TimelineStateBase state;
        /// <summary>
        /// Index 0 is the forward state and index 1 the back state; both are built in Start, so
        /// Start must run before any turn or movement call.
        /// </summary>
        private TimelineStateBase[] stateCache;//正向 和 反向 两个状态
        //以下为自动化对象
        private float curScenicTime = -2;
        private bool hasAddScenic;
        /// <summary>
        /// Bounds of the scenic window in seconds, both -1 when the clip has no point.
        /// </summary>
        private float curScenicTimeMin = -1;
        private float curScenicTimeMax = -1;
        /// <summary>
        /// Read from the player once an open succeeds; automatic switching only considers clips
        /// longer than 5 seconds.
        /// </summary>
        private float videoDurationTime;
        //网络配置相关
        private string appNetConfigVer;
        public static float userBrowseTime;
        /// <summary>
        /// The statics outlive this instance, so they are reset here for the next controller to
        /// start from a known state.
        /// </summary>
        void OnDestroy()
        {
            Debug.Log("TLControllerDestroy");
            OnVideoSwitch = null;
            gpsRoute = null;
            currentVideoID = 0;
            curVideoInfo = null;
            ControlState = JoystickSate.Stop;
            autoSwitchVideo = false;
            ScreenOriginChanger.Instance.Clear();
            UIMgr.Instance.CloseAll(true);
        }

        #endregion
        #region 生命周期
        /// <summary>
        /// 初始化各个组件，设置状态，初始化状态到前进状态
        /// 初始化虚拟视频路径
        /// </summary>
        void Start()
        {
            userBrowseTime = 0;
            // Must run before anything touches videoPlayer, because it loads the default player
            // when none is assigned.
            CheckNetVer();
            tlProcessor = new RENVARIX.Core.Timeline.Event.TimelineEventProcessor();
            timelinePlayer = FindObjectOfType<RENVARIX.Core.Timeline.TimelinePlayer>();
            stateCache = new TimelineStateBase[] { new TimelineState_Forward(), new TimelineState_Back() };
            MsgCenter.Call(this, "JoystickModule_InitNewAreaJoystick", 3333);//进入新区域新功能

            AddTestTimeBar(false);
        }
        void AddTestTimeBar(bool f) {
            if (!f) {
                return;
            }
            Transform MaskLayer = UIMgr.Instance.GetLayer(UILayer.Layer4);
            var ui = UIMgr.Instance.AddUI("UI/TestTime", MaskLayer);
            testTime = ui.GetComponentInChildren<Text>();
        }
        /// <summary>
        /// Takes the second-to-last '/'-separated segment of BaseURI; for a value ending "cfg/v2/"
        /// the split ends [..., "cfg", "v2", ""], giving "v2".
        /// </summary>
        void CheckNetVer() {
            string[] pathArr = ResMgr.BaseURI.Split('/');
            appNetConfigVer = (pathArr[pathArr.Length - 2]);
            if (videoPlayer == null) {
                player = ResMgr.Instance.InstanceGameObject("AVProPlayer_All");
                Debug.Log("UI:网络配置加载失败,使用默认播放器：AVProPlayer_All");
                videoPlayer = player.GetComponent<IVideoPlayer>();
            }
        }
        public GameObject player;
        /// <summary>
        /// DEBUG
        /// </summary>
        void Update()
        {
            //根据路线播放进度轨迹
            if (ControlState == JoystickSate.Stop) {
                return;
            }
            // Unity's bool conversion is false for a null or destroyed route, so the route is
            // updated only when one is present.
            if (gpsRoute) {
                gpsRoute.currentTime = videoPlayer.CurTime;
            }
            // Playback time drives the timeline; the timeline never drives the video here.
            timelinePlayer.CurTime = videoPlayer.CurTime;
        }

        #endregion
        #region 逻辑相关
        /// <summary>
        /// Message handler; the payload must be a boxed float, or the cast throws.
        /// </summary>
        public void SetPlaySpeed(object o) {
            float s = (float)o;
            videoPlayer.SetSpeed(s);
        }

        /// <summary>
        /// Message handler; it fans the boxed bool out to every ITurnState on the GameObject, which
        /// reaches the bool overload below as well.
        /// </summary>
        public void TurnForward(object o) {
            bool fd = (bool)o;
            Debug.Log(fd ? "掉头前正走" : "掉头后正走");
            ITurnState[] tsArry = this.GetComponents<ITurnState>();
            for (int i = 0; i < tsArry.Length; i++) {
                tsArry[i].TurnForward(fd);
            }
        }

        /// <summary>
        /// Picks the cached state for the direction, records it in PlayerState and clears the
        /// processor's event range for that direction.
        /// </summary>
        public void TurnForward(bool forward) {
            state = forward ? stateCache[0] : stateCache[1];
            PlayerState.ForwardState = forward;
            tlProcessor.ClearEvtRange(forward);
            Debug.Log("UI:TLController_TurnForward:" + forward + state.GetType().Name);
        }
        /// <summary>
        /// 步骤2 ： 舵轮状态机 ： 切换默认视频处理
        /// </summary>
        /// <param name="o"></param>
        public void AutoSwitchDefaultVideo(object o) {
            #region 到末尾-->正向下个视频
            //进入正向，当前路线不是前进路线的最后的视频 则判断
            if (autoSwitchVideo&&!TCameraController.switching) {
                if (PlayerState.ForwardState) {
                    // Forward: the switch fires in the last 0.6 seconds, so a 60-second clip
                    // switches once CurTime passes 59.4.
                    if (videoDurationTime > 5 && videoPlayer.CurTime > (videoDurationTime - 0.6f)) {
                        Debug.Log(videoPlayer.CurTime+"__"+ videoDurationTime);
                        Debug.Log("UI:切正向默认视频: " + curVideoInfo.default_next_video_id);
                        autoSwitchVideo = false;
                        // An ID of 0 means no next clip, so the joystick is unlocked and the
                        // road-end panel opened instead of switching.
                        if (curVideoInfo.default_next_video_id == 0) {
                            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
                            MsgCenter.Call(this, "RoadEndHandle_OpenRoadEndPanel", null);
                        } else {
                            MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", curVideoInfo.default_next_video_id);
                        }


                    }
                }
                else if ((!PlayerState.ForwardState)) {
                    //反向，当前路线不是前进路线的最后的视频 则判断
                    if (videoDurationTime > 5 && videoPlayer.CurTime < (0.6f)&& videoPlayer.CurTime > (0.3f)) {
                        // Backward: reached when CurTime lies between 0.3 and 0.6 seconds, which
                        // is why backward clips start near their end.
                        Debug.Log("UI:切负向默认视频:" + curVideoInfo.default_previous_video_id);
                        autoSwitchVideo = false;
                        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", curVideoInfo.default_previous_video_id);
                    }
                }
            }
            #endregion
            #region 风景点
            // The spots may arrive after the road opened; the window is then worked out again.
            if (curScenicTime != data.GetScenicPointTime(currentVideoID)) ReadyCheckScenic(currentVideoID);
            // The window is (-1,-1) unless the clip has a point with a positive time, so clips
            // without a point never match. The hasAddScenic flag makes the point count
            // once per open.
            if (!hasAddScenic&&videoPlayer.CurTime > curScenicTimeMin && videoPlayer.CurTime < curScenicTimeMax) {
                long pid = data.GetScenicPointID(currentVideoID);
                Debug.Log("=======>走过景点：" + pid);
                MsgCenter.Call(this, "RoadEndHandle_AddYetScenicPoints", pid);
                hasAddScenic = true;
            }
            #endregion
            // Adds one frame's deltaTime per call, so the total counts browse time only as far as
            // this message arrives once per frame.
            userBrowseTime += Time.deltaTime;
        }
        /// <summary>
        /// Tries persistentDataPath/ScenicID/video_id.mp4 first, pairing it with the "_r" rewind
        /// file when that exists. Otherwise it chooses between the plain and the YY network URL by
        /// the player module's setting. It returns what the player's OpenPath reports, or false
        /// when nothing was opened.
        /// </summary>
        bool OpenFromLocalOrNet(RENVARIX.Data.NVideoInfo url) {
            bool ready = false;
            string path = Application.persistentDataPath + "/" + Singleton<DataProxy>.Instance.enterScenicPara.ScenicID + "/" + url.video_id + ".mp4";
            Debug.Log("UI:检测的本地路径是:"+path);
            if (System.IO.File.Exists(path)) {//本地路线视频
                string myReStr = GetRewindVideoPath(path);
                if (System.IO.File.Exists(myReStr)) {//本地双视频
                    ready = videoPlayer.OpenPath(path, myReStr);
                    Debug.Log("UI:从本地播放双视频");
                }
                else {
                    ready = videoPlayer.OpenPath(path, string.Empty);
                    Debug.Log("UI:从本地播放单视频");
                }
            }
            else {//尝试从网上播放路线视频
                var psm = moduleMgr.GetModule("PlayerSwitchModule") as PlayerSwitchModule;
                if (psm.UseYYPlayer) {
                    if (string.IsNullOrEmpty(url.video_yy_url)) {//DD 模式 可以走YY
                        Debug.Log("UI: YY从使用DD视频,网络播放单视频:");
                        ready = videoPlayer.OpenPath(url.video_url, string.Empty);
                    }
                    else {//YY模式
                        // The rewind URL is derived from the forward one by name, not read from
                        // the data.
                        string myReStr = GetRewindVideoPath(url.video_yy_url);

                        if (!string.IsNullOrEmpty(myReStr)) {
                            Debug.Log("UI: YY从网络播放双视频:" + myReStr);
                            ready = videoPlayer.OpenPath(url.video_yy_url, myReStr);
                        }
                        else {
                            Debug.Log("UI: 没有检测到YY视频");

                        }
                    }
                }
                else {//DD模式
                    ready = videoPlayer.OpenPath(url.video_url, string.Empty);
                    Debug.Log("UI: DD从网络播放单视频");
                }
            }
            return ready;
        }
        /// <summary>
        /// Builds a window of ten seconds either side of the clip's scenic point; a point at 42 s
        /// gives 32..52. It also resets hasAddScenic so the point can count again.
        /// </summary>
        void ReadyCheckScenic(long vid) {
            curScenicTime = data.GetScenicPointTime(currentVideoID);
            hasAddScenic = false;
            // A video without a point gets no window, so the last video's window is not kept.
            curScenicTimeMin = curScenicTimeMax = -1;
            if (curScenicTime > 0 && data.GetScenicPointID(currentVideoID) != 0) {
                curScenicTimeMin = curScenicTime - 10;
                curScenicTimeMax = curScenicTime + 10;
            }
            long pid = data.GetScenicPointID(currentVideoID);
            Debug.Log(string.Format("====>>>pid:{0} min:{1},max:{2}",pid, curScenicTimeMin, curScenicTimeMax));
        }
        /// <summary>
        /// 根据视频ID切换视频  路线类型视频  方向按ID正负值判定，正值正方向，负值负方向
        /// </summary>
        /// <param name="videoID"></param>
        public void OpenPath(object videoID) {
            #region 获取视频地址

            // The payload must be a boxed long; -15 opens video 15 in the backward direction, and
            // 15 opens it forward.
            long vID = (long)videoID;
            currentVideoID = Math.Abs(vID);
            RENVARIX.Data.NVideoInfo url = RENVARIX.Data.DataProxy.Instance.GetPathByVideoID(currentVideoID);
            // Runs before the same-path check, so even a repeated request for the open clip resets
            // the scenic window and its counted flag.
            ReadyCheckScenic(currentVideoID);
            if (lastOpenPath.Equals(url.video_url)) {
                //相同视频,该方法会在信号丢失时会调用,所以用来过滤,他和视频进度条是有区别的,视频进度条是通过地图点移动来操作的
                Debug.Log("UI:同一个视频,不需要切换");
                return;
            }
            lastOpenPath = url.video_url;
            curVideoInfo = RENVARIX.Data.DataProxy.Instance.GetVideoExtraInfoByVideoIDNative(currentVideoID);


            #endregion
            #region 切换视频交互

            UILoadingPanel.Open(LoadingPanelType.SwitchVideo, "正在加载中");
            // The sign of the requested ID decides whether the forward or back state is chosen.
            MsgCenter.Call(this, "TimelineController_Turn", vID>0);

            // The GPS route is only told directly when no handler is subscribed.
            if (OnVideoSwitch != null) {
                OnVideoSwitch();
            } else {
                try {//安卓下可能报错
                    MsgCenter.Call(this, "GPSRoute_ChangeVideoID", currentVideoID);
                } catch {

                }

            }

            #endregion
            #region 加载事件
            tlProcessor.LoadAllEvents(curVideoInfo.tl_evts);//异步

            timelinePlayer.OpenPath(url.timeline_url);
            #endregion
            // The file itself is opened in the coroutine, after the timeline has been told to
            // load.
            StartCoroutine(OpenPauseE(url, vID > 0));
        }

        /// <summary>
        /// 如果跳转到其他视频 那么直接跳转
        /// 正切反 反切正不需要切状态
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        IEnumerator OpenPauseE(NVideoInfo url, bool forward) {
            // When playback is active, the player is stopped before the new file opens; for
            // backward it is first played.
            if (ControlState != JoystickSate.Stop) {
                if (!forward)//切反向默认进来后会调用 StopPlay 根据标记判定是否要调用 PlayVideo
                    videoPlayer.Play();
                videoPlayer.Stop();
            }
            int tryCount = 0;
            bool ready = false;
            // One first attempt and up to three retries 0.5 s apart. After the fourth failure the
            // coroutine ends without closing the loading panel, and autoSwitchVideo stays false.
            ready = OpenFromLocalOrNet(url);
            while (!ready) {//直到此帧打开成功为止
                ready = OpenFromLocalOrNet(url);
                tryCount++;
                Debug.Log("UI:<color=red> OpenTry: </color>" + tryCount);
                if (!ready && tryCount >= 3) {//最多重试三次,超过了则跳过此视频.防止视频读取失败
                    Debug.Log("UI:<color=red> OpenTry  Break </color>");
                    yield break;
                }
                yield return new WaitForSeconds(.5f);
            }
            // Waits frame by frame, because the duration reads 0 until the player has loaded the
            // media.
            while(videoPlayer.DurationTime == 0) {
                yield return 0;
                Debug.Log("UI:videoPlayer.DurationTime：0 wait");
            }
            videoDurationTime = videoPlayer.DurationTime;//预加载video的时长
            Debug.Log("UI: videoPlayer.DurationTime:" + videoDurationTime);
            // The state calls below need the timeline loaded as well as the video.
            while (TimelinePlayer.timelineReady == false) {
                yield return 0;
            }

            if (!forward) {//进后退视频  ==> 设置位置为视频的末尾
                // Starts a backward clip one second before its end; a 60-second clip seeks to 59.
                float rewindTime = videoPlayer.DurationTime - 1;
                Debug.Log("UI:<color=red>  从末尾时间播放:</color>"+ rewindTime);
                videoPlayer.Seek(rewindTime);
                yield return new WaitForSeconds(.2f);
            }
            int count = 0;
            // Runs nine times, once per frame (count 1 through 9), repeating the move and the
            // joystick mode.
            while (++count < 10) {
                GoUp(null);
                MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.Joystick);
                yield return 0;
            }

            JoystickModule joystickModule = Singleton<ModuleMgr>.Instance.GetModule("JoystickModule") as JoystickModule;
            // Locks the joystick to follow the path only when the auto-lock component is not
            // already locked.
            if (!joystickModule.AutoLockJoystickComponent.Locked)
                MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);

            MsgCenter.Call(this, "LoadingPanel_Close", null);
            // Only now may AutoSwitchDefaultVideo switch clips again.
            autoSwitchVideo = true;//开启视频自动切换到默认视频

            SoundManager.PlayBGM(url.bgm_url);
        }
        /// <summary>
        /// Payload is object[] { boxed long signed video ID, boxed float seek time in seconds }.
        /// Unlike OpenPath it reopens the clip even when it is already open. It does not send the
        /// GPS route message when OnVideoSwitch has no subscribers.
        /// </summary>
        public void OpenSeek(object data) {
            UILoadingPanel.Open(LoadingPanelType.SwitchVideo, "正在加载中");

            //视频路径
            object[] ary = data as object[];
            long vid = (long)ary[0];
            float time = (float)ary[1];
            currentVideoID = Math.Abs(vid);


            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);//摇杆直接锁跟随路线
            ReadyCheckScenic(currentVideoID);
            Debug.Log("UI:OPENSEEK===============>" + time);

            RENVARIX.Data.NVideoInfo url = RENVARIX.Data.DataProxy.Instance.GetPathByVideoID(currentVideoID);
            lastOpenPath = url.video_url;
            curVideoInfo = RENVARIX.Data.DataProxy.Instance.GetVideoExtraInfoByVideoIDNative(currentVideoID);


            MsgCenter.Call(this, "TimelineController_Turn", vid>0);

            if (OnVideoSwitch != null) {
                OnVideoSwitch();
            }

            #region 加载事件
            tlProcessor.LoadAllEvents(curVideoInfo.tl_evts);//异步

            timelinePlayer.OpenPath(url.timeline_url);
            #endregion
            StartCoroutine(OpenPauseS(url, vid > 0, time));
        }
        /// <summary>
        /// 为精确跳转作
        /// </summary>
        /// <param name="url"></param>
        /// <param name="forward"></param>
        /// <returns></returns>
        IEnumerator OpenPauseS(NVideoInfo url, bool forward, float time) {
            if (ControlState != JoystickSate.Stop) {
                if (!forward)//切反向默认进来后会调用 StopPlay 根据标记判定是否要调用 PlayVideo
                    videoPlayer.Play();
                videoPlayer.Stop();
            }

            // Gives the stop one frame before the file is opened.
            yield return 0;

            int tryCount = 0;
            bool ready = false;
            ready = OpenFromLocalOrNet(url);
            while (!ready) {//直到此帧打开成功为止
                ready = OpenFromLocalOrNet(url);
                tryCount++;
                Debug.Log("UI:<color=red> OpenTry: </color>" + tryCount);
                if (!ready && tryCount >= 3) {//最多重试三次,超过了则跳过此视频.防止视频读取失败
                    Debug.Log("UI:<color=red> OpenTry  Break </color>");
                    yield break;
                }
                yield return new WaitForSeconds(.5f);
            }
            while (videoPlayer.DurationTime == 0) {
                yield return 0;
                Debug.Log("UI:videoPlayer.DurationTime：0 wait");
            }
            videoDurationTime = videoPlayer.DurationTime;//预加载video的时长
            Debug.Log("UI: videoPlayer.DurationTime:" + videoDurationTime);

            while (TimelinePlayer.timelineReady == false) {
                yield return 0;
            }

            // Jumps to the requested time and then waits for the seek and any buffering before
            // playback continues.
            videoPlayer.Seek(time);

            while (videoPlayer.IsSeek) {
                yield return 0;
            }

            GoUp(null);
            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.Joystick);
            while (videoPlayer.IsBuffer) {
                yield return 0;
            }
            // Waits nine more frames (i from 1 to 9) before locking the joystick to the path.
            for (int i = 1; i < 10; i++) {
                yield return 0;
            }


            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);
            yield return 0;
            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);

            MsgCenter.Call(this, "LoadingPanel_Close", null);
            autoSwitchVideo = true;//开启视频自动切换到默认视频


            SoundManager.PlayBGM(url.bgm_url);
        }

        #endregion

        #region 游走/暂停交互操作 状态化更新组件
        /// <summary>
        /// Forwards to the current state; state stays null until TurnForward has run once.
        /// </summary>
        public void GoUp(object o) {
            state.GoUp(this, o);
        }
        public void GoDown(object o) {
            state.GoDown(this, o);
        }
        public void Pause(object o) {
            state.Pause(this, o);
        }
        #endregion

        #region 消息组件
        /// <summary>
        /// Messages are bound only while the component is enabled, so a disabled controller ignores
        /// them.
        /// </summary>
        void OnEnable()
        {
            RegisterMsg();
        }
        void OnDisable()
        {
            UnRegisterMsg();
        }
        public void UnRegisterMsg()
        {
            // Each name and handler must match its RegisterMsg entry, or the handler stays
            // registered after disable.
            MsgCenter.UnRegisterMsg(this, "TimelineController_GoUp", GoUp);
            MsgCenter.UnRegisterMsg(this, "TimelineController_Pause", Pause);
            MsgCenter.UnRegisterMsg(this, "TimelineController_GoDown", GoDown);
            MsgCenter.UnRegisterMsg(this, "TimelineController_Turn", TurnForward);
            MsgCenter.UnRegisterMsg(this, "TimelineController_OpenPath", OpenPath);
            MsgCenter.UnRegisterMsg(this, "TimelineController_OpenSeek", OpenSeek);
            MsgCenter.UnRegisterMsg(this, "TLController_SetPlaySpeed", SetPlaySpeed);
            MsgCenter.UnRegisterMsg(this, "TLController_CheckAutoSwitchVideo", AutoSwitchDefaultVideo);
        }
        public void RegisterMsg()
        {
            MsgCenter.RegisterMsg(this, "TimelineController_GoUp", GoUp);
            MsgCenter.RegisterMsg(this, "TimelineController_Pause", Pause);
            MsgCenter.RegisterMsg(this, "TimelineController_GoDown", GoDown);
            MsgCenter.RegisterMsg(this, "TimelineController_Turn", TurnForward);
            MsgCenter.RegisterMsg(this, "TimelineController_OpenPath", OpenPath);
            MsgCenter.RegisterMsg(this, "TimelineController_OpenSeek", OpenSeek);
            MsgCenter.RegisterMsg(this, "TLController_SetPlaySpeed", SetPlaySpeed);
            MsgCenter.RegisterMsg(this, "TLController_CheckAutoSwitchVideo", AutoSwitchDefaultVideo);




        }

        #endregion

        #region 2021 反向视频播放，从末尾播放 _r.mp4


        /// <summary>
        /// Scans from the end: the characters after the last '.' and the dot form the tail, the
        /// rest the head, and "_r" goes between them. "m_1_a.mp4" becomes "m_1_a_r.mp4". With no
        /// dot the head stays empty, so "clip" gives "_rclip", and an empty string gives "_r".
        /// </summary>
        string GetRewindVideoPath(string str) {//Assets/m_1_a.mp4 => Assets/m_1_a_r.mp4
            List<char> headChars = new List<char>();
            List<char> tailChars = new List<char>();
            bool dotFound = false;
            if (str != string.Empty) {
                for (int i = str.Length - 1; i >= 0; i--) {
                    if (dotFound == false) {
                        if (str[i] != '.') {
                            tailChars.Add(str[i]);

                        }
                        else {
                            dotFound = true;
                            tailChars.Add('.');

                        }

                    }
                    else {
                        headChars.Add(str[i]);
                    }
                }
            }
            headChars.Reverse();
            tailChars.Reverse();
            string strRlt = new string(headChars.ToArray()) + "_r" + new string(tailChars.ToArray());
            return strRlt;
        }

        #endregion
    }
}
