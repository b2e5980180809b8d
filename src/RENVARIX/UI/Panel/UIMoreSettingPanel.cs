/*
 * Pop-up menu of extra actions, and each of its four buttons closes it. Download sends
 * VideoDownloadHandler_Download. Share first sends JoystickModule_OnControll with LockFollowPath,
 * then opens UIShareSelectPanel on Layer4. Setting opens UIParaSetting on Layer5.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Animancer;
using RENVARIX.Data.Timeline;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Module;

namespace RENVARIX.UI.Panel
{
    public class UIMoreSettingPanel : BasePanel
    {
        /// <summary>
        /// 分享按钮
        /// </summary>
        public Button btShare;

        /// <summary>
        /// 设置按钮
        /// </summary>
        public Button btSetting;

        /// <summary>
        /// 下载按钮
        /// </summary>
        public Button btDownload;

        /// <summary>
        /// 关闭面板
        /// </summary>
        public Button btClose;

        void Start()
        {
            btShare.onClick.AddListener(OnShareClick);
            btSetting.onClick.AddListener(OnSettingClick);
            btDownload.onClick.AddListener(OnDownloadClick);
            btClose.onClick.AddListener(OnCloseClick);
        }

        void OnCloseClick()
        {
            Manager.Close("UIMoreSettingPanel",true);
        }

        void OnDownloadClick()
        {
            MsgCenter.Call(this, "VideoDownloadHandler_Download", null);
            Manager.Close("UIMoreSettingPanel", true);
        }
        public void OnShareClick()
        {   
           
            // The operation type is passed as its int value.
            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);



            Manager.Open("UIShareSelectPanel", null, UILayer.Layer4);
            Manager.Close("UIMoreSettingPanel", true);
        }

        public void OnSettingClick()
        {
            // Here the panel closes before the next one opens; share opens first, then closes.
            Manager.Close("UIMoreSettingPanel", true);
            Manager.Open("UIParaSetting", null, UILayer.Layer5);

        }
    }
}
