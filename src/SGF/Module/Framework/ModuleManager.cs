using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace SGF.Module.Framework
{
    /// <summary>
    /// 模块管理器: creates business modules by name in one namespace (the domain) and keeps them.
    /// </summary>
    public class ModuleManager : ServiceModule<ModuleManager>
    {
        private string m_domain = "";
        private Dictionary<string, BusinessModule> m_mapModules = new Dictionary<string, BusinessModule>();  // <module_name, module>

        public void Init(string domain)
        {
            m_domain = domain;
        }

        /// <summary>
        /// Looks up the class domain + "." + name in this assembly and creates it with its name; when
        /// there is no such module class the module is a LuaModule of that name. The module is stored
        /// before Create(args) runs. A name created twice logs an error and gives null.
        /// </summary>
        public BusinessModule CreateModule(string name, object args = null)
        {
            if (m_mapModules.ContainsKey(name))
            {
                Debug.LogError("CreateModule() 模块已经存在! name = " + name);
                return null;
            }

            BusinessModule module = null;
            Type type = Type.GetType(m_domain + "." + name);
            if (type != null && !type.IsAbstract && typeof(BusinessModule).IsAssignableFrom(type))
            {
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new Type[] { typeof(string) }, null);
                module = ctor != null ? (BusinessModule)ctor.Invoke(new object[] { name })
                                      : (BusinessModule)Activator.CreateInstance(type, true);
            }
            else
            {
                module = new LuaModule(name);
            }

            m_mapModules.Add(name, module);
            module.Create(args);
            return module;
        }
    }
}
