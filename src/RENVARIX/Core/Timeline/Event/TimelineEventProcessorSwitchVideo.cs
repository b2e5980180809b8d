/*
 * When a timeline event starts, turns its ext_value JSON array into video entries and sends them
 * in a "RoadBranchTip_ShowBranchTip" message. When the event ends, sends the hide message with the
 * event itself.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    public class TimelineEventProcessorSwitchVideo : ITimelineEventProcessor
    {
        public void OnEnterEvent(TimeLineEvent evt)
        {
            Debug.Log("UI:显示切换气泡");

            // Any other ext_value type is ignored, and no message is sent.
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                var list = JsonConvert.DeserializeObject<List<TimelineEventDataVideo>>(evt.ext_value.ToString());
                MsgCenter.Call(this, "RoadBranchTip_ShowBranchTip", list);
            }
        }

        public void OnExitEvent(TimeLineEvent evt)
        {
            Debug.Log("UI:关闭气泡群");
            MsgCenter.Call(this, "RoadBranchTip_HideBranchTip", evt);
        }
    }
}
