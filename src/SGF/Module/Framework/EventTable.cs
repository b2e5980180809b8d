/*
 * Named event registry. GetEvent creates the dictionary, and a new ModuleEvent the first time a
 * name is requested, so every caller gets the same instance for a name and can add listeners
 * before anything invokes it. Clear strips runtime listeners from each event before dropping them,
 * so references held elsewhere stop reaching those listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SGF.Module.Framework
{
    /// <summary>
    /// The payload is an untyped object, and listeners cast it themselves.
    /// </summary>
    public class ModuleEvent : UnityEvent<object>
    { }

    public class ModuleEvent<T> : UnityEvent<T>
    { }

    public class EventTable
    {
        private Dictionary<string, ModuleEvent> m_mapEvents;

        public ModuleEvent GetEvent(string type)
        {
            if (m_mapEvents == null)
            {
                m_mapEvents = new Dictionary<string, ModuleEvent>();
            }
            // 检测之前是否有存储过
            if (!m_mapEvents.ContainsKey(type))
            {
                m_mapEvents.Add(type, new ModuleEvent());
            }
            return m_mapEvents[type];
        }

        public void Clear()
        {
            if (m_mapEvents != null)
            {
                foreach (KeyValuePair<string, ModuleEvent> item in m_mapEvents)
                {
                    item.Value.RemoveAllListeners();
                }
                m_mapEvents.Clear();
            }
        }
    }
}
