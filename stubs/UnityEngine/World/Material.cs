// Stand-in for UnityEngine.Material and Shader: named properties kept in a table; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public int renderQueue { get; set; } = 2000;

        /// <summary>Every name gives a shader (the same one each time): there are no shader files to miss.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out Shader s) || !s) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        int m_RenderQueue = -1;

        public Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
            m_RenderQueue = source.m_RenderQueue;
        }

        public Shader shader { get; set; }
        /// <summary>The shader's queue until set.</summary>
        public int renderQueue { get => m_RenderQueue >= 0 ? m_RenderQueue : shader?.renderQueue ?? 2000; set => m_RenderQueue = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string name, T dflt) => name != null && m_Props.TryGetValue(name, out object v) && v is T t ? t : dflt;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
    }
}
