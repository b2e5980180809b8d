// Scene builders: scenes are not files here, so each builder creates its scene's objects and components.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public const string First = "Start";

        public static void Register()
        {
            StubEngine.RegisterScene(0, First, BuildStart);
            StubEngine.RegisterScene(1, "Scenic", ScenicScene.Build);
            StubEngine.RegisterScene(2, "ShortVideo", ShortVideoScene.Build);
            StubEngine.RegisterScene(-1, "CrazyBall", GameScenes.BuildCrazyBall);
            StubEngine.RegisterScene(-1, "Stack", GameScenes.BuildStack);
        }

        /// <summary>The first scene: the persistent Switcher.</summary>
        static void BuildStart()
        {
            new GameObject("Switcher").AddComponent<Switcher>();
        }
    }
}
