/*
 * Shows one button per upcoming branch event when a "RoadBranchTip_ShowBranchTip" message arrives,
 * and destroys them all on hide or on any turn. The event whose target matches the current video's
 * default next id gets the larger style. When the screen orientation changes while buttons are
 * shown, ShowBranchTip runs again with the stored list and loads prefabs from the new
 * orientation's folder.
 */
using UnityEngine;
using System.Collections.Generic;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;
using RENVARIX.UI.Panel;

namespace RENVARIX.Core
{
    public class TRoadBranchController : VideoCoreBase, ITurnState
    {
        bool isShow = false;//是否已经显示节点提示信息
        UIMgr UIManager = null;//现实提示信息的UI管理器
        string minStyle = "RoadMinButton",//小提示框的样式
            bigStyle = "RoadBigButton";//大提示框的样式
        /// <summary>
        /// Every button created by ShowBranchTip, kept so ClearChild can destroy it.
        /// </summary>
        List<GameObject> branchChild = new List<GameObject>();//显示的提示框缓存
        /// <summary>
        /// Last event list shown, reused when the orientation changes.
        /// </summary>
        List<TimelineEventDataVideo> branchEvts = new List<TimelineEventDataVideo>();

        private void ClearChild()   //清除缓存的所有提示信息框
        {
            for (int i = 0; i < branchChild.Count; i++)
            {
                Destroy(branchChild[i]);
            }
            branchChild.Clear();
        }

        public void TurnForward(bool forward)
        {
            // Any direction change removes the shown tips.
            HideBranchTip(null);
        }

        private void Start()
        {
            MsgCenter.RegisterMsg(this, "RoadBranchTip_ShowBranchTip", ShowBranchTip);
            MsgCenter.RegisterMsg(this, "RoadBranchTip_HideBranchTip", HideBranchTip);
            UIManager = Singleton<UIMgr>.Instance;

            UIManager.screenOriginChanger.OnScreenChangeToLandscape += OnScreenChange;

        }

        private void OnDestroy()
        {
            MsgCenter.UnRegisterMsg(this, "RoadBranchTip_ShowBranchTip", ShowBranchTip);
            MsgCenter.UnRegisterMsg(this, "RoadBranchTip_HideBranchTip", HideBranchTip);
        }

        void OnScreenChange(bool land)
        {
            if (isShow)
            {
                ShowBranchTip(branchEvts);
            }
        }


        /// <summary>
        /// 显示分支提示信息
        /// </summary>
        /// <param name="o">传过来的信号点数组</param>
        public void ShowBranchTip(object o)
        {
            // Ids are compared by absolute value, so -5 and 5 count as the same target.
            long next = System.Math.Abs(TLController.curVideoInfo.default_next_video_id);   //获取下一个视频段的targerID
            // The payload must be a List<TimelineEventDataVideo>; any other type becomes null and
            // Count throws.
            List<TimelineEventDataVideo> evtVideoData = o as List<TimelineEventDataVideo>;
            branchEvts = evtVideoData;
            for (int j = 0; j < evtVideoData.Count; j++)
            {
                long tempTargetId = System.Math.Abs(evtVideoData[j].targetVideoID);
                Debug.Log("tid,nid" + tempTargetId + "__" + next);
                string style = minStyle;
                if (tempTargetId == next)
                {
                    style = bigStyle;
                }
                // For example "UI/" + curPath + "/RoadBigButton", where curPath is the orientation
                // folder.
                string stylePath = "UI/" + UIManager.screenOriginChanger.curPath + "/" + style;
                Transform parent = UIManager.GetLayer(UILayer.Layer1);
                GameObject go = UIManager.AddUI(stylePath, parent);
                branchChild.Add(go);
                // Each button starts inactive and is initialised with its event.
                go.SetActive(false);
                UIBranchVideoButtonBase branchButton = go.GetComponent<UIBranchVideoButtonBase>();   
                branchButton.Init(evtVideoData[j]);
            }
            isShow = true;

        }


        /// <summary>
        /// 隐藏节点提示信息
        /// </summary>
        public void HideBranchTip(object o)
        {
            ClearChild();
            isShow = false;
        }
    }
}
