/*
 * Shows a corner picture and video label when its event is entered and closes that panel when it
 * is left. Enter takes the first record of a JSON-array ext_value and tags it as PositionVideo
 * with reOpen set before the label creator gets it. Exit closes the panel by name without reading
 * the event.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;

namespace RENVARIX.Core.Timeline.Event
{
    public class TimelineEventProcessorPositionVideo : ITimelineEventProcessor
    {
        public void OnEnterEvent(TimeLineEvent evt)
        {
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                //解析数据
                var datas =
                    JsonConvert.DeserializeObject<List<TimelineEventDataMixVideo>>(evt.ext_value.ToString());
                if (datas == null || datas.Count == 0)
                {
                    Debug.Log("UI:没有数据");
                    return;
                }
                else
                {
                    datas[0].eventType = PlayerTimelineEventType.PositionVideo;
                    datas[0].reOpen = true;
                    MsgCenter.Call(this, "PositionLableCreator_CreateLabel", datas[0]);
                    // Logging indexes the record's data, so it needs at least one entry there; the
                    // label call has already gone out by then.
                    Debug.Log("UI:转角图片视频混合Name:" + datas[0].data[0].name);
                }
            }
        }

        public void OnExitEvent(TimeLineEvent evt)
        {
            Debug.Log("UI:转角图片视频混合");
            //移除显示
            Singleton<UIMgr>.Instance.Close("UILablePositionVideo", true);
        }
    }
}
