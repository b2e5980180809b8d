/*
 * Shows and closes a game-entry label for a timeline event. Enter and exit both parse a JSON-array
 * ext_value into game-entry records and send only the first record through MsgCenter, to create or
 * close the label. An empty or null list only logs, and a value that is not an array does nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    public class TimelineEventProcessorGameEntry : ITimelineEventProcessor
    {
        /// <summary>
        /// 生成游戏入口标签
        /// </summary>
        /// <param name="evt"></param>
        public void OnEnterEvent(TimeLineEvent evt)
        {
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                //解析数据
                var datas =
                    JsonConvert.DeserializeObject<List<TimelineEventDataGameEntry>>(evt.ext_value.ToString());
                if (datas == null || datas.Count == 0)
                {
                    Debug.Log("UI:没有数据");
                    return;
                }
                else
                {
                    MsgCenter.Call(this, "PositionLableCreator_CreateLabel", datas[0]);
                    
                    Debug.Log("UI:显示游戏标签:" + datas[0].type);
                }
            }
        }

        /// <summary>
        /// Exit parses ext_value again instead of keeping state, so the record sent to close
        /// matches the one sent to create as long as ext_value has not changed.
        /// </summary>
        public void OnExitEvent(TimeLineEvent evt)
        {
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                //解析数据
                var datas =
                    JsonConvert.DeserializeObject<List<TimelineEventDataGameEntry>>(evt.ext_value.ToString());
                if (datas == null || datas.Count == 0)
                {
                    Debug.Log("UI:没有数据");
                    return;
                }
                else
                {
                    MsgCenter.Call(this, "PositionLableCreator_CloseLabel", datas[0]);
                    Debug.Log("UI:关闭游戏标签");
                }
            }
        }
    }
}
