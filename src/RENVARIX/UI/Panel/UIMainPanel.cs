/*
 * Drives the in-scene main HUD. It wires buttons and toggles to background music, play speed,
 * turning, the voice-guide list and other panels. It also answers the show and hide messages that
 * Awake registers with MsgCenter and OnDestroy removes. Return and return-home first post a
 * watch-video task report, and they switch scenes only in that request's callback; a Return from
 * an "EnterScenic" previous scene skips this and unloads a loader instead. isVoiceTipVisible keeps
 * the voice-title tween from replaying, and TCameraController.switching blocks a second turn while
 * one is under way.
 */
using UnityEngine;
using RENVARIX.UI;
using RENVARIX.Data;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using UnityEngine.UI;
using Assets.Script;
using RENVARIX.Data.Timeline;
using DG.Tweening;
using Newtonsoft.Json;
using RENVARIX.UI.Panel;
   
namespace RENVARIX.UI.Panel
{
    /// <summary>
    /// 主UI
    /// </summary>
    public class UIMainPanel : BasePanel
    {
        /// <summary>
        /// 背景音乐开关
        /// </summary>
        public Toggle tgBGM;

        /// <summary>
        /// 倍速开关
        /// </summary>
        public Toggle tgSpeed2X;

        /// <summary>
        /// 返回按钮
        /// </summary>
        public Button btReturn;

        /// <summary>
        /// 转向按钮
        /// </summary>
        public Button btTurnBack;

        /// <summary>
        /// 语音按钮
        /// </summary>
        public Button btVoice;

        /// <summary>
        /// 行动按钮
        /// </summary>
        public Button btAction;

        /// <summary>
        /// 更多按钮
        /// </summary>
        public Button btMore;

        /// <summary>
        /// 设置按钮
        /// </summary>
        public Button btSetting;

        /// <summary>
        /// 下载按钮
        /// </summary>
        public Button btDownload;

        /// <summary>
        /// 分享按钮
        /// </summary>
        public Button btShare;

        /// <summary>
        /// 返回首页的按钮
        /// </summary>
        public Button btReturnHomePage;

        /// <summary>
        /// 显示讲解标题的文本控件
        /// </summary>
        public Text txtVoiceTitle;

        /// <summary>
        /// 控制讲解标题显示的动画
        /// </summary>
        private UIPlayTween uptVoiceTip;

        private DataProxy data;

        TimeLineEvent timelineEvtData;
        /// <summary>
        /// Last direction chosen by OnTurnClick; true until the first turn.
        /// </summary>
        private bool forward = true;

        /// <summary>
        /// 语音讲解标题是否可见
        /// </summary>
        private bool isVoiceTipVisible = false;

        /// <summary>
        /// 用于隐藏UI
        /// </summary>
        public GameObject canHidePanel;

        /// <summary>
        /// Handlers are registered here and removed only in OnDestroy, so they stay registered
        /// while the panel is disabled. GetComponentInParent searches txtVoiceTitle's own object
        /// and then its parents for the tween.
        /// </summary>
        private void Awake()
        {
            // 取得讲解提示信息才能播放讲解
            uptVoiceTip = txtVoiceTitle.GetComponentInParent<UIPlayTween>();
            MsgCenter.RegisterMsg(this, "UIMainPanel_ShowVoiceTitle", ShowVoiceTitle);
            MsgCenter.RegisterMsg(this, "UIMainPanel_HideVoiceTitle", HideVoiceTitle);
            MsgCenter.RegisterMsg(this, "UIMainPanel_SetVoiceButtonAutoPlayState", SetVoiceButtonAutoPlayState);
            MsgCenter.RegisterMsg(this, "UIMainPanel_HidePanel", HidePanel);
            MsgCenter.RegisterMsg(this, "UIMainPanel_ShowPanel", ShowPanel);
        }

        private void OnEnable()
        {
            // The AutoPlayState pref is 0 when unset, and 0 shows the voice button as not
            // auto-playing; any other value shows it as auto-playing. It is read on every enable,
            // so a change made while the panel was hidden shows up here.
            SetVoiceButtonAutoPlayState(PlayerPrefs.GetInt("AutoPlayState", 0) == 0 ? false : true);
        }
        private void OnDestroy()
        {
            // Removes the handler that Start added, so SoundManager no longer calls into this
            // panel, and resets SoundManager.curBGM to empty. The log reads transform.parent, so
            // the panel is expected to sit under a parent.
            Debug.Log("========>UIMainPanel Destroy:" + transform.parent.name);
            SoundManager.OnBgmMute -= this.OnBgmMuteChange;
            SoundManager.curBGM = string.Empty;

            MsgCenter.UnRegisterMsg(this, "UIMainPanel_ShowVoiceTitle", ShowVoiceTitle);
            MsgCenter.UnRegisterMsg(this, "UIMainPanel_HideVoiceTitle", HideVoiceTitle);
            MsgCenter.UnRegisterMsg(this, "UIMainPanel_SetVoiceButtonAutoPlayState", SetVoiceButtonAutoPlayState);

            MsgCenter.UnRegisterMsg(this, "UIMainPanel_HidePanel", HidePanel);
            MsgCenter.UnRegisterMsg(this, "UIMainPanel_ShowPanel", ShowPanel);
        }


        void Start()
        {
            Debug.Log("========>UIMainPanel Start:" + transform.parent.name);
            // This subscription pairs with the removal in OnDestroy. tgBGM is then set from the
            // current state so the toggle starts in step with SoundManager.
            SoundManager.OnBgmMute += this.OnBgmMuteChange;

            tgBGM.isOn = SoundManager.IsBgmOn;



            // 监听返回按钮
            btReturn.onClick.AddListener(OnReturnClick);

            btReturnHomePage.onClick.AddListener(OnReturnHomePageClick);

            // 监听转身流程
            btTurnBack.onClick.AddListener(OnTurnClick);

            btVoice.onClick.AddListener(OnVoiceClick);

            // btMore, btSetting and btShare are optional and wired only when assigned. btReturn,
            // btReturnHomePage, btTurnBack and btVoice are used without a check, so they must be
            // assigned.
            if (btMore != null)
            {
                btMore.onClick.AddListener(() =>
                {
                    Manager.Open("UIMoreSettingPanel", null, UILayer.Layer3);
                });
            }
            if (btSetting != null)
            {
                btSetting.onClick.AddListener(() =>
                {
                    Manager.Open("UIParaSetting", null, UILayer.Layer5);
                });
            }
            if (btShare != null)
            {
                btShare.onClick.AddListener(() =>
                {
                    Manager.Open("UIShareSelectPanel", null, UILayer.Layer4);
                });
            }
            data = Singleton<DataProxy>.Instance;
        }

        /// <summary>
        /// Only canHidePanel is toggled and the argument is ignored. This panel and its message
        /// registrations stay live, so UIMainPanel_ShowPanel can bring the UI back.
        /// </summary>
        private void HidePanel(object o)
        {
            canHidePanel.SetActive(false);
        }

        private void ShowPanel(object o)
        {
            canHidePanel.SetActive(true);
        }

        /// <summary>
        /// 设置语音按钮的自动播放状态
        /// </summary>
        /// <param name="flag"></param>

        public void SetVoiceButtonAutoPlayState(object flag)
        {
            // flag must be a boxed bool, as OnEnable passes. The state is drawn by the first
            // UIButtonVoiceState found on btVoice or its children.
            btVoice.GetComponentInChildren<UIButtonVoiceState>().ShowTrue((bool)flag);
        }

        public void OnBGMToggle(bool v)
        {
            SoundManager.IsBgmOn = v;
        }

        public void OnBgmMuteChange(bool b)
        {
            tgBGM.isOn = b;
        }

        public void OnSpeed2X(bool v)
        {
            // On gives speed 2, off gives 1.
            Singleton<DataProxy>.Instance.PlaySpeed = v ? 2 : 1;
        }


        public void OnActionClick()
        {
            Debug.Log("UI:播放事件");
        }

        public void OnReturnClick()
        {
            // When the previous scene is "EnterScenic" a mini game is open over the route: Return
            // only unloads it through its loader (Switcher's message is still the game's).
            string scene = Singleton<DataProxy>.Instance.enterScenicPara.previousScene;
            if (!string.IsNullOrEmpty(scene)&&scene.Equals("EnterScenic"))
            {
                // The loader type is resolved by name: "RENVARIX.Loading.Loading" plus
                // Switcher.msgObjectFromNative.type1, so a type1 of "X" gives
                // RENVARIX.Loading.LoadingX. It is built with its parameterless constructor and
                // cast to LoadingBase before UnLoad. No task report is sent on this path.
                Debug.Log("EnterScenic====>123");
                (System.Activator.CreateInstance(System.Type.GetType("RENVARIX.Loading.Loading" + Switcher.msgObjectFromNative.type1)) as RENVARIX.Loading.LoadingBase).UnLoad();
                return;
            }
            // The return is deferred until the task report's callback runs.
            CheckWatchVideoTask(OnReturn);
        }

        /// <summary>
        /// Orientation is forced to portrait first. With no previous scene, control goes back
        /// through Switcher.ReturnToAndroid. Otherwise a ShortVideo message whose type2 is the
        /// previous scene and whose para is Switcher.transValue1 is serialized with Json.NET and
        /// handed to Switcher.ChangeSceneAndAction.
        /// </summary>
        void OnReturn()
        {
            string scene = Singleton<DataProxy>.Instance.enterScenicPara.previousScene;
            Debug.Log("====>previousScene:" + scene);

            Screen.orientation = ScreenOrientation.Portrait;

            MsgBetweenUnityAndNative msg = null;

            if (string.IsNullOrEmpty(scene))
            {
                Switcher.ReturnToAndroid(null);
            }
            else
            {
                msg = new MsgBetweenUnityAndNative()
                {
                    type1 = "ShortVideo",
                    type2 = scene,
                    para = Switcher.transValue1
                };

                string json = JsonConvert.SerializeObject(msg);
                Switcher.ChangeSceneAndAction(json, true);
            }
        }

        private void OnReturnHomePageClick()
        {
            CheckWatchVideoTask(OnReturnHomePage);
        }

        /// <summary>
        /// Same message shape as OnReturn, but type2 is always "Home" and para is empty, whatever
        /// the previous scene was.
        /// </summary>
        void OnReturnHomePage()
        {
            Screen.orientation = ScreenOrientation.Portrait;
            MsgBetweenUnityAndNative msg = new MsgBetweenUnityAndNative()
            {
                type1 = "ShortVideo",
                type2 = "Home",
                para = string.Empty
            };

            string json = JsonConvert.SerializeObject(msg);
            Switcher.ChangeSceneAndAction(json, true);
        }

        /// <summary>
        /// Reports the TaskWatchVideoPanoramic task with the current video id and browse time. The
        /// time is cast to int, so a fractional value is truncated, for example 12.9 becomes 12.
        /// onReturn runs inside the response callback, so navigation waits on the network; passing
        /// null makes this a report only.
        /// </summary>
        void CheckWatchVideoTask(System.Action onReturn)
        {
            long curVID = TLController.currentVideoID;
            int curVTIME = (int)TLController.userBrowseTime;

            RequestUserTaskData requestUserTaskData = new RequestUserTaskData()
            {
                task_name = "TaskWatchVideoPanoramic",
                resource_id = curVID,
                extra_value = curVTIME
            };
            string json = JsonConvert.SerializeObject(requestUserTaskData);
            Debug.Log("TaskWatchVideoPanoramic");
            WebRequestHelper.Post("https://api.example/user/member/task", json, (request) =>
            {
                Debug.Log(request.downloadHandler.text);
                // A failed request or an empty or non-JSON answer gives no task data; the return
                // still goes ahead.
                ResponseUserTaskData responseUserTaskData = null;
                try { responseUserTaskData = JsonConvert.DeserializeObject<ResponseUserTaskData>(request.downloadHandler.text); } catch (JsonException) { }
                // A gain of 0 shows nothing. Any other gain, for example 5, is formatted into a
                // native toast.
                if (responseUserTaskData != null && responseUserTaskData.gain_exp != 0)
                {
                    UnityAndroidUtil.CallAndroid<string>("NativeToast", string.Format("看全景视频取得{0}经验",responseUserTaskData.gain_exp));
                }
                if (onReturn != null)
                {
                    onReturn();
                }
            });
        }

        /// <summary>
        /// In Unity, Escape is also the Android back key. It takes the same path as btReturn but is
        /// ignored while UILoadingPanel.isLoading is set.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (!UILoadingPanel.isLoading)
                {
                    this.OnReturnClick();
                }
                else
                {
                    Debug.Log("加载时不能返回");
                }
            }
        }

        /// <summary>
        /// TCameraController.switching acts as a lock: this method sets it and never clears it, so
        /// further clicks are ignored until it is reset elsewhere. The new direction is the inverse
        /// of PlayerState.ForwardState. It is written back there before the turn message carries it
        /// as a boxed bool.
        /// </summary>
        public void OnTurnClick()
        {
            if (!TCameraController.switching)
            {
                forward = !PlayerState.ForwardState;

                Debug.Log("UI:操作后 ForwardState为: " + forward);

                TCameraController.switching = true;

                PlayerState.ForwardState = forward;

                // 隐藏提示
                try
                {
                    // Any exception from hiding the title is swallowed so the turn message still
                    // goes out.
                    MsgCenter.Call(this, "UIMainPanel_HideVoiceTitle", null);
                }
                catch
                { }

                MsgCenter.Call(this, "TimelineController_Turn", forward);
            }
        }

        /// <summary>
        /// 显示讲解标题
        /// </summary>
        /// <param name="o"></param>
        public void ShowVoiceTitle(object o)
        {
            ///已经显示，则忽略显示命令
            if (isVoiceTipVisible)
            {
                return;
            }

            // o must be a TimeLineEvent, and its evt_name becomes the title; ext_value is only
            // logged. Because a visible title returns early, a second show neither retitles nor
            // replays, so the first title stays until HideVoiceTitle runs.
            TimeLineEvent evt = (TimeLineEvent)o;

            string msg = evt.ext_value.ToString();

            Debug.Log("===========>>>>>>>>>>>>" + msg);

            txtVoiceTitle.text = evt.evt_name;

            uptVoiceTip.Play(true);

            isVoiceTipVisible = true;
        }

        /// <summary>
        /// 隐藏讲解标题
        /// </summary>
        /// <param name="o"></param>
        public void HideVoiceTitle(object o)
        {
            /////没有显示，则忽略隐藏命令
            if (isVoiceTipVisible)
            {
                uptVoiceTip.Play(false);
                isVoiceTipVisible = false;
            }
        }

        /// <summary>
        /// 显示讲解列表
        /// </summary>
        public void OnVoiceClick()
        {
            Debug.Log("UI:打开声音列表");
            Manager.Open("UIGuideVoicePanel", null, UILayer.Layer5);
        }

        /// <summary>
        /// 示例功能
        /// </summary>
        public void testTakePic()
        {
            // Opens through the UIMgr singleton directly on Layer6.
            Singleton<UIMgr>.Instance.Open("UITakePicture", null, UILayer.Layer6);
        }
    }
}
