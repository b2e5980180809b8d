/*
 * Keeps a static map from event name to UnityEvent, so named events can be raised and handled
 * without the two sides referencing each other.
 */
using UnityEngine.Events;
using System.Collections.Generic;

namespace RENVARIX.Core
{
    public class EventDF
    {
        public const string OnGuideVoicePause = "OnGuideVoicePause";
        public const string OnGuideVoicePlay = "OnGuideVoicePlay";
    }

    public static class GlobalEvent
    {
        static Dictionary<string,UnityEvent> evtMap = new Dictionary<string, UnityEvent>();

        public static void AddListener(string name,UnityAction a){
            // Each call replaces the event stored under name, so only the listener from the latest
            // AddListener for that name is kept.
            evtMap[name] = new UnityEvent();
            evtMap[name].AddListener(a);
        }

        /// <summary>
        /// Removes a listener that a destroyed owner added; another owner's listener stays.
        /// </summary>
        public static void RemoveListener(string name, UnityAction a) {
            if (evtMap.ContainsKey(name))
            {
                evtMap[name].RemoveListener(a);
            }
        }

        public static void Invoke(string name) {
            // Invoking a name that never had a listener added is ignored.
            if (evtMap.ContainsKey(name))
            {
                evtMap[name].Invoke();
            }
        }

        public static UnityEvent onConfigInitFinished = new UnityEvent();
    }

}
