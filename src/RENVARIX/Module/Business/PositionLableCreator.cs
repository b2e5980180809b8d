/*
 * Routes timeline events that arrive through MsgCenter to UI panels that are opened or closed.
 * CreateLabel and CloseLabel dispatch on the payload's runtime type name. Game entries are then
 * split by parsing their type string into MiniGameType, and mixed-video entries by their
 * eventType. Each branch either opens a named panel on UILayer.Layer3 with the event as its data,
 * or closes a named panel. The handlers receive nothing until Register runs, and UnRegister
 * detaches the same two delegates.
 */
using UnityEngine;
using System;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;
using System.Collections;
using DG.Tweening;
using Animancer;

namespace RENVARIX.Module.Business
{
    public class PositionLableCreator : BaseModule  {

        public PositionLableCreator() { }

        /// <summary>
        /// Both handlers receive the message payload as a plain object, so every type check happens
        /// inside them.
        /// </summary>
        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "PositionLableCreator_CreateLabel", CreateLabel);
            MsgCenter.RegisterMsg(this, "PositionLableCreator_CloseLabel", CloseLabel);
        }
        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "PositionLableCreator_CreateLabel", CreateLabel);
            MsgCenter.UnRegisterMsg(this, "PositionLableCreator_CloseLabel", CloseLabel);
        }

        /// <summary>
        /// Only a payload whose exact runtime type name is TimelineEventDataGameEntry closes
        /// anything. A subclass or any other type falls to default and is ignored, because the
        /// match is on GetType().Name and not an is-check.
        /// </summary>
        void CloseLabel(object o)
        {
            switch (o.GetType().Name)
            {
                case "TimelineEventDataGameEntry":

                    TimelineEventDataGameEntry closeGameTimelineEvent = o as TimelineEventDataGameEntry;
                    CloseGameLable(closeGameTimelineEvent);
                    break;

                default:
                    break;
            }
        }

        #region 游戏类型节点--CLose
        void CloseGameLable(TimelineEventDataGameEntry gameData)
        {

            if (gameData == null)
            {
                Debug.Log("TimelineEventDataGameEntry NULL");
                return;
            }
            // Enum.Parse is case-sensitive here and throws on a type string that names no
            // MiniGameType member. A valid member other than CrazyBall or Stack matches no case
            // and does nothing.
            MiniGameType curType = (MiniGameType)Enum.Parse(typeof(MiniGameType), gameData.type);
            switch (curType)
            {
                case MiniGameType.CrazyBall:
                    CloseLableGameCrazyBall(gameData);
                    break;
                case MiniGameType.Stack:
                    CloseLabelGameStack(gameData);
                    break;

            }
        }


        //叠纸游戏的面板关闭
        void CloseLabelGameStack(TimelineEventDataGameEntry gameData)
        {
            // The panel name is the same one CreateLabelGameStack opens, so this closes the panel
            // that the matching create message opened.
            Singleton<UIMgr>.Instance.Close("UILabelGameStack", true);
        }
        //疯狂弹球面板的关闭
        void CloseLableGameCrazyBall(TimelineEventDataGameEntry gameData)
        {
            Singleton<UIMgr>.Instance.Close("UILabelGameCrazyBall", true);

        }
        #endregion
        /// <summary>
        /// Works like CloseLabel but opens panels: it uses the same exact-type-name dispatch and
        /// adds a case for TimelineEventDataMixVideo. Payloads of any other type open nothing.
        /// </summary>
        public void CreateLabel(object o)
        {
            switch (o.GetType().Name)
            {
                case "TimelineEventDataGameEntry":
                    
                    TimelineEventDataGameEntry gameTimelineEvent = o as TimelineEventDataGameEntry;
                    SelectGameLable(gameTimelineEvent);
                    break;
                case "TimelineEventDataMixVideo":
                    //TimeLineEvent可以对应PlayerTimelineEventType类型中的知识视屏，全景视频，特效视频
                    TimelineEventDataMixVideo mixedData = o as TimelineEventDataMixVideo;
                    SelectMixVideo(mixedData);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 这里接受游戏类型的数据，给出不同的游戏面板
        /// </summary>
        /// <param name="gameData"></param>
        void SelectGameLable(TimelineEventDataGameEntry gameData)
        {
            if (gameData == null)
            {
                Debug.Log("TimelineEventDataGameEntry NULL");
                return;
            }
            // The parse matches the one in CloseGameLable, so the same entry opens and later
            // closes the same panel. For example, type "Stack" opens UILabelGameStack here and
            // closes it there.
            MiniGameType curType = (MiniGameType)Enum.Parse(typeof(MiniGameType), gameData.type);
            switch (curType)
            {
                case MiniGameType.CrazyBall:
                    CreateLabelGameCrazyBallLable(gameData);
                    break;
                case MiniGameType.Stack:
                    CreateLabelGameStack(gameData);
                    break;


            }
        }


        #region 游戏类型节点--疯狂弹球

        void CreateLabelGameCrazyBallLable(TimelineEventDataGameEntry gameData)
        {
          
            // The whole game entry is handed to the panel as its data.
            Singleton<UIMgr>.Instance.Open("UILabelGameCrazyBall", gameData, UILayer.Layer3);
         
        }

        #endregion

        #region 游戏类型节点--叠纸面板
        void CreateLabelGameStack(TimelineEventDataGameEntry gameData)
        {
            Singleton<UIMgr>.Instance.Open("UILabelGameStack", gameData, UILayer.Layer3);
        }
        #endregion



        void SelectMixVideo(TimelineEventDataMixVideo mixedData)
        {
            if (mixedData == null)
            {
                Debug.Log("TimelineEventDataMixVideo数据为NULL");
                return;
            }
            // Event types other than these three video kinds open no panel.
            switch (mixedData.eventType)
            {
                case PlayerTimelineEventType.KnowledgeVideo:
                    CreateVideo2DLable(mixedData);
                    break;
                case PlayerTimelineEventType.PositionVideo:
                    CreatePositionVideoLable(mixedData);
                    break;
                case PlayerTimelineEventType.SpecialVideo:
                    CreateSpecialLabel(mixedData);
                    break;

            }
        }
        
        #region 视频知识类
            void CreateVideo2DLable(TimelineEventDataMixVideo data)
        { 
          
            // Each video panel receives the full mixed-video entry as its data.
            Singleton<UIMgr>.Instance.Open("UILableKnowledgeVideo", data, UILayer.Layer3);
        }
            #endregion
        #region 视频Position类型
             void CreatePositionVideoLable(TimelineEventDataMixVideo data)
        { 
            Singleton<UIMgr>.Instance.Open("UILablePositionVideo", data, UILayer.Layer3);
        }

  
        #endregion
        #region 特效视频
            void CreateSpecialLabel(TimelineEventDataMixVideo data)
        {

            Singleton<UIMgr>.Instance.Open("UILableSpecialVideo", data, UILayer.Layer3);
        }
        #endregion
    }
}
