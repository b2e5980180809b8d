/*
 * On event start, takes the first entry of the ext_value JSON array and wraps it as a one-item
 * mixed-media video payload. That payload is sent in a "PositionLableCreator_CreateLabel" message.
 * On event end, closes the "UILableKnowledgeVideo" UI.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    public class TimelineEventProcessorVideo2D : ITimelineEventProcessor
    {
        public void OnEnterEvent(TimeLineEvent evt)
        {
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                var list = JsonConvert.DeserializeObject<List<TimelineEventDataVideo2D>>(evt.ext_value.ToString());
                // Entries after the first are ignored; a null or empty list only logs.
                if (list == null || list.Count == 0)
                {
                    Debug.Log("UI:特写全景视频没有数据");
                    return;
                }
                TimelineEventDataMixVideo data = new TimelineEventDataMixVideo();
                data.data = new VPlayerMixData[1];
                data.eventType = PlayerTimelineEventType.KnowledgeVideo;
                data.reOpen = true;
                // Fields are written straight into data.data[0] after the array is allocated,
                // which works only if VPlayerMixData is a struct.
                data.data[0].img = list[0].videoImg;
                data.data[0].name = list[0].videoName;

                data.data[0].path = list[0].videoPath;
                data.data[0].type = MixPlayerSupportFileType.Video;
                data.data[0].duration = list[0].videoDuration;
                Debug.Log("UI:知识视频事件Name:" + data.data[0].name);
                MsgCenter.Call(this, "PositionLableCreator_CreateLabel", data);
            }
        }

        public void OnExitEvent(TimeLineEvent evt)
        {
            Debug.Log("UI:知识视频事件");
            UI.UIMgr.Instance.Close("UILableKnowledgeVideo", true);
        }
    }
}
