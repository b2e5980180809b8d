// Builder of scene 2, the short-video feed.
using UnityEngine;

namespace Example
{
    public static class ShortVideoScene
    {
        public static void Build()
        {
        }
    }
}
