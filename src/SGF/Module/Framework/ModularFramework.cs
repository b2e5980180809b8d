/*
 * LuaModule extends BusinessModule, logging its name on Create and Release and keeping the create
 * argument in m_args. Create runs the base Create before its own steps. Module is the abstract
 * root, with a protected constructor and a Release that only logs.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SGF.Module.Framework
{
    public class LuaModule : BusinessModule
    {
        private object m_args;

        /// <summary>
        /// Internal, so only code in the same assembly can construct it.
        /// </summary>
        internal LuaModule(string name) : base(name) { }

        public override void Create(object args = null)
        {
            base.Create(args);
            Debug.Log(string.Format("Create() Lua = " + this.Name));
            this.m_args = args;
            EventTable module2Event = GetEventTable();
        }

        public override void Release()
        {
            base.Release();

            Debug.Log(string.Format("Release() Lua = " + this.Name));
        }
    }
    /// <summary>
    /// 模块基类
    /// </summary>
    public abstract class Module
    {
        protected Module() { }

        public virtual void Release()
        {
            Debug.Log(string.Format("Release"));
        }
    }
}
