// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and LineRenderer: enabled flag, materials and bounds; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        /// <summary>True once material/materials made this renderer's own copies (a copy of the object starts sharing again).</summary>
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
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

        /// <summary>World bounds of the mesh (zero size at the position when there is none).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = LocalMesh();
                return m != null ? WorldShape.Box(transform, m.bounds.center, m.bounds.size) : new Bounds(transform.position, Vector3.zero);
            }
        }
        internal virtual Mesh LocalMesh() => GetComponent<MeshFilter>()?.sharedMesh;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        internal override Mesh LocalMesh() => sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
    }
}
