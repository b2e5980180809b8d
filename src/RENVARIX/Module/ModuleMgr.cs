/*
 * Keeps one instance per module name, builds each by reflection from a class name in the business
 * namespace, and lets modules look each other up. CreateModule refuses a name that is already
 * present. ReleaseModule and ReleaseAll call Release on an instance before dropping it from the
 * map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENVARIX.Module
{
    public class ModuleMgr : Singleton<ModuleMgr>
    {
        /// <summary>
        /// The prefix is joined to the short name, so "GameObjectHandler" resolves to
        /// RENVARIX.Module.Business.GameObjectHandler in the calling assembly.
        /// </summary>
        public const string m_domain = "RENVARIX.Module.Business.";
        private Dictionary<string, BaseModule> m_mapModules = new Dictionary<string, BaseModule>();  // <module_name, module>


        public BaseModule GetModule(string name)
        {
            BaseModule module = null;
            if (this.m_mapModules.ContainsKey(name))
            {
                module = m_mapModules[name];
            }
            else
            {
                // A missing name logs an error and returns null, so callers must check the result.
                UnityEngine.Debug.LogError("没有找到模块：" + name);
            }
            return module;
        }

        public BaseModule CreateModule(string name)
        {
            BaseModule module = null;

            if (this.m_mapModules.ContainsKey(name))
            {
                Debug.Log("UI:<color=red>Module Has Existed!</color> Name:" + name);
                return null;
            }

            // Creating the instance runs BaseModule's constructor, so Register fires before the
            // module is stored; a module that fetches a sibling in Register must be created after
            // that sibling.
            Type t = System.Type.GetType(m_domain + name);
            if (t != null)
                module = System.Activator.CreateInstance(t) as BaseModule;

            // Only a module that was created is added, so no name maps to null.
            if (module != null)
                this.m_mapModules.Add(name, module);
            return module;
        }

        public void ReleaseModule(string moduleName)
        {
            if (moduleName != null)
            {
                if (this.m_mapModules.ContainsKey(moduleName))
                {
                    Debug.Log(string.Format("ReleaseModule() name = " + moduleName, new object[0]));
                    this.m_mapModules[moduleName].Release();
                    this.m_mapModules.Remove(moduleName);
                }
                else
                {
                    Debug.Log(string.Format("ReleaseModule() 模块不是由ModuleManager创建的！ name = " + moduleName, new object[0]));
                }
            }
            else
            {
                Debug.Log(string.Format("ReleaseModule() module = null!", new object[0]));
            }
        }

        public void ReleaseAll()
        {
            foreach (KeyValuePair<string, BaseModule> keyValuePair in this.m_mapModules)
            {
                keyValuePair.Value.Release();
            }
            // Clear comes after the loop because removing entries while enumerating the dictionary
            // would throw.
            this.m_mapModules.Clear();
        }
    }
}
