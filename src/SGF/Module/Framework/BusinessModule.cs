using UnityEngine;

namespace SGF.Module.Framework
{
    /// <summary>
    /// 业务模块基类: a module with a name, created by ModuleManager, and its own EventTable that
    /// other modules listen to.
    /// </summary>
    public abstract class BusinessModule : Module
    {
        private string m_name;
        private EventTable m_tblEvent;

        protected BusinessModule(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Created on first use, so listeners can be added before the module fires anything.
        /// </summary>
        public EventTable GetEventTable()
        {
            if (m_tblEvent == null)
            {
                m_tblEvent = new EventTable();
            }
            return m_tblEvent;
        }

        /// <summary>
        /// Called once by ModuleManager.CreateModule after the module is stored; subclasses set
        /// themselves up here.
        /// </summary>
        public virtual void Create(object args = null)
        {
        }

        /// <summary>
        /// Drops the event table with its listeners, then runs the base Release.
        /// </summary>
        public override void Release()
        {
            if (m_tblEvent != null)
            {
                m_tblEvent.Clear();
                m_tblEvent = null;
            }
            base.Release();
        }
    }
}
