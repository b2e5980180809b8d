// Builders of the two mini-game scenes, loaded additively over the route.
using UnityEngine;

namespace Example
{
    public static class GameScenes
    {
        /// <summary>Balls and scenery come at the player along -z; the camera looks along +z from behind the player.</summary>
        public static void BuildCrazyBall()
        {
            MainCamera();
            new GameObject("GameController").AddComponent<GameController>();
            Place("Games/CrazyBallPlayer", 0, 1, -5);
            Place("Games/EnemyBall", 0, 1, 4);
            Place("Games/EnemyBall", -1, 1, 8);
            Place("Games/EnemyBall", 1, 1, 12);
            Place("Games/Scenery", -3, 0, 0);
            Place("Games/Scenery", 3, 0, 6);
        }

        /// <summary>The character on a table, the start menu over it; the menu's start button fades it out.</summary>
        public static void BuildStack()
        {
            Camera cam = MainCamera();
            new GameObject("GameController").AddComponent<GameController>();
            GameObject menu = Place("Games/StackMenu", 0, 0, 0);
            Place("Games/Table", 0, -0.2f, -5);
            PlayerControl_Stack player = Place("Games/StackPlayer", 0, 1, -5).GetComponent<PlayerControl_Stack>();
            player.cam = cam;
            player.canvasGroup = menu.GetComponent<CanvasGroup>();
            player.startParticle = menu.transform.Find("StartParticle").gameObject;
        }

        static Camera MainCamera()
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 1, -10);
            return go.AddComponent<Camera>();
        }

        static GameObject Place(string view, float x, float y, float z) =>
            Object.Instantiate(Resources.Load<GameObject>(view), new Vector3(x, y, z), Quaternion.identity);
    }
}
