// Stand-in for UnityEngine.AssetBundle. A bundle is a small JSON: { "assets": { "<name>": <asset JSON> } }, each asset
// in the form Resources reads (a view, or { "type": ..., "fields": ... } for a plain asset such as a timeline).
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        JObject m_Assets = new JObject();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            JObject json = JObject.Parse(Encoding.UTF8.GetString(binary));
            return new AssetBundle { name = (string)json["name"] ?? "", m_Assets = (JObject)json["assets"] ?? new JObject() };
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (m_Loaded.TryGetValue(name, out Object o)) return type.IsInstanceOfType(o) ? o : null;
            if (!(m_Assets[name] is JObject json)) return null;
            o = Resources.BuildAsset(json, name);
            m_Loaded[name] = o;
            return type.IsInstanceOfType(o) ? o : null;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) if (o) o.DestroyNow();
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }
}
