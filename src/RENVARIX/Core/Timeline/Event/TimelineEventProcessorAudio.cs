/*
 * Handles guide-voice events. On enter, a JSON-array ext_value is deserialized into voice entries
 * and sent to two receivers through MsgCenter, and then the event itself is sent to show the voice
 * title. On exit, the title is hidden.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    /// <summary>
    /// 导游语音
    /// </summary>
    public class TimelineEventProcessorAudio : ITimelineEventProcessor
    {
        public void OnEnterEvent(TimeLineEvent evt)
        {
            // The check uses the runtime type name, so a value that is not an array skips parsing
            // but still shows the title.
            if (evt.ext_value.GetType().FullName.Equals("Newtonsoft.Json.Linq.JArray"))
            {
                //解析数据
                var datas =
                    JsonConvert.DeserializeObject<List<TimelineEventDataAudio>>(evt.ext_value.ToString());
                // Exceptions from these two calls are swallowed, so the title call below still
                // runs.
                try
                {
                    MsgCenter.Call(this, "GuideVoiceHandler_SetCurrentEventVoiceData", datas);
                    MsgCenter.Call(this, "UIVoiceListPanel_SetCurrentEventVoiceData", datas);
                }
                catch (Exception)
                {
                }
            }

            Debug.Log("UI:显示导游语音");
            //设置调用按钮,传递数据
            MsgCenter.Call(this, "UIMainPanel_ShowVoiceTitle", evt);
        }

        public void OnExitEvent(TimeLineEvent evt)
        {
            Debug.Log("UI:隐藏按钮,去掉数据");
            try
            {
                MsgCenter.Call(this, "UIMainPanel_HideVoiceTitle", null);
            }
            catch (Exception)
            {
            }
        }
    }
}
