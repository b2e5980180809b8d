/*
 * Turns playback time into enter and exit calls on event handlers chosen by type. The constructor
 * builds one handler per type name through reflection. It also starts a coroutine that reads the
 * video's current time and PlayerState.ForwardState every 0.4 s and passes both to CheckTimeRange.
 * LoadAllEvents sets each event's time window. CheckTimeRange enters the events whose window holds
 * the time and exits the active events the time has left. evtRanged records which events are
 * active, so each event is entered at most once until it is exited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    public class TimelineEventProcessor
    {
        private Dictionary<string, ITimelineEventProcessor> processorMap;

        private List<TimeLineEvent> evtRanged = new List<TimeLineEvent>();
        private List<TimeLineEvent> evtList = new List<TimeLineEvent>();
        private TLController tl;

        public TimelineEventProcessor()
        {
            // The loop starts before tl is assigned, but its first read comes after a 0.4 s wait,
            // and by then the constructor has finished.
            CoroutineMgr.Start(LoopSlow());
            tl = GameObject.FindObjectOfType<TLController>();

            processorMap = new Dictionary<string, ITimelineEventProcessor>();
            string[] classNames = new string[]
            {
                "TimelineEventProcessorAudio", //导游语音
                "TimelineEventProcessorVideo2D", //2D视频
                "TimelineEventProcessorSpecialVideo", //特写全景视频
                "TimelineEventProcessorPositionVideo", //转角图片视频
                "TimelineEventProcessorGameEntry", //游戏入口
                "TimelineEventProcessorSwitchVideo" //路口分支
            };

            for (int i = 0; i < classNames.Length; i++)
            {
                // Each name must match a type in this namespace. Otherwise Type.GetType returns
                // null and CreateInstance throws, and a repeated name would make Add throw.
                var type = Type.GetType("RENVARIX.Core.Timeline.Event." + classNames[i]);
                var evtProcessor = Activator.CreateInstance(type) as ITimelineEventProcessor;
                processorMap.Add(classNames[i], evtProcessor);
            }
        }

        IEnumerator LoopSlow()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.4f);
                // The time is only sampled, so enter and exit calls can lag the video by up to 0.4
                // s.
                CheckTimeRange(tl.videoPlayer.CurTime, PlayerState.ForwardState);
            }
        }

        /// <summary>
        /// 调头时
        /// </summary>
        public void ClearEvtRange(bool forward)
        {
            // forward is only logged; every active event is exited, whatever its direction.
            Debug.Log("UI:调头时清空事件:" + forward);
            // 先退出已进入的事件, so their labels and tips close before the list is emptied.
            foreach (var evt in evtRanged.ToArray())
                ExitEvtRange(evt);
            evtRanged.Clear();
        }

        public void EnterEvtRange(TimeLineEvent evt)
        {
            // An event whose process_type has no handler is ignored and is never recorded as
            // active.
            if (!processorMap.ContainsKey(evt.process_type))
                return;

            evtRanged.Add(evt);
            processorMap[evt.process_type]
                .OnEnterEvent(evt);
        }

        public void ExitEvtRange(TimeLineEvent evt)
        {
            if (!processorMap.ContainsKey(evt.process_type))
                return;
            evtRanged.Remove(evt);
            processorMap[evt.process_type]
                .OnExitEvent(evt);
        }

        public void LoadAllEvents(List<TimeLineEvent> evts)
        {
            // This replaces the list, but events already in evtRanged are not exited here.
            evtList.Clear();
            for (int i = 0; i < evts.Count; i++)
            {
                var e = evts[i];
                // The window is key_time ± span_time, so key 5 with span 2 gives 3 to 7. A
                // negative lower bound becomes 0.1, so key 1 with span 2 gives 0.1 to 3.
                e.minTime = e.key_time - e.span_time;
                if (e.minTime < 0)
                    e.minTime = 0.1f;
                e.maxTime = e.key_time + e.span_time;
                evtList.Add(e);
            }
            Debug.Log("Evts Count:" + evtList.Count);
        }

        /// <summary>
        /// time （min,max）
        /// </summary>
        public void CheckTimeRange(float curTime, bool forward)
        {
            // Both bounds are exclusive. With a 3 to 7 window, time 5 enters, time 7 neither
            // enters nor exits, and time 7.4 exits.
            for (int i = 0; i < evtList.Count; i++)
            {
                if (evtList[i].forward_flag == forward)
                {
                    if (curTime < evtList[i].maxTime)
                    {
                        if (curTime > evtList[i].minTime)
                        {
                            if (!evtRanged.Contains(evtList[i]))
                                EnterEvtRange(evtList[i]);
                        }
                    }
                }
            }

            // This pass runs after all entries, and it only exits events in evtRanged, so an event
            // that was never entered gets no exit call.
            for (int j = 0; j < evtList.Count; j++)
            {
                if (evtList[j].forward_flag == forward && curTime > evtList[j].maxTime
                    || curTime < evtList[j].minTime)
                {
                    if (evtRanged.Contains(evtList[j]))
                        ExitEvtRange(evtList[j]);
                }
            }
        }
    }
}
