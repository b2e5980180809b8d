// Stand-in for UnityEngine.Mesh and MeshFilter: the filter holds a mesh; a mesh holds no data.
namespace UnityEngine
{
    public sealed class Mesh : Object { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>The same mesh as sharedMesh (no per-object copy is made).</summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
}
