// Stand-in for UnityEngine.Renderer and MeshRenderer: enabled flag and materials; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        /// <summary>True once material/materials made this renderer's own copies (a copy of the object starts sharing again).</summary>
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
        }
        /// <summary>This renderer's own copy of the first material (made on first use, as Unity does).</summary>
        public Material material
        {
            get { Instance(); return m_Materials[0]; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        /// <summary>This renderer's own copies of its materials.</summary>
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
        }
        void Instance()
        {
            if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
            if (m_Instanced) return;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }
}
