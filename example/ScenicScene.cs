// Builder of scene 1, the scenic route scene.
using UnityEngine;

namespace Example
{
    public static class ScenicScene
    {
        public static void Build()
        {
        }
    }
}
