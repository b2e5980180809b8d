/*
 * Base class for modules that live without a scene object. The constructor calls Register before
 * any subclass constructor body runs, and Release hands teardown to the subclass's UnRegister.
 */
using UnityEngine;
using RENVARIX.Data;

namespace RENVARIX.Module
{
    /// <summary>
    /// 模块基类(不需要创建物体)
    /// </summary>
    public abstract class BaseModule
    {
        protected DataProxy data = Singleton<RENVARIX.Data.DataProxy>.Instance;

        private string m_name;
        public string Name
        {
            get
            {
                if (this.m_name == null)
                {
                    // Cached on first read; GetType gives the runtime subclass name, not
                    // BaseModule.
                    this.m_name = base.GetType().Name;

                }
                return this.m_name;
            }
        }

        public BaseModule()
        {
            Register();
        }

        public void Release()
        {
            this.UnRegister();
        }
        public abstract void UnRegister();

        public abstract void Register();
    }
}
