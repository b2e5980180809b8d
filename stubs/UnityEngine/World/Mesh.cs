// Stand-in for UnityEngine.Mesh and MeshFilter: vertex data and bounds only.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount { get; set; } = 1;
        /// <summary>Local bounds; set from the vertices whenever they change.</summary>
        public Bounds bounds { get; set; }
        public bool isReadable => true;

        public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void SetVertices(System.Collections.Generic.List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>The same mesh as sharedMesh (no per-object copy is made).</summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
}
