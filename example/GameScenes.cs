// Builders of the two mini-game scenes, loaded additively over the route.
using UnityEngine;

namespace Example
{
    public static class GameScenes
    {
        public static void BuildCrazyBall()
        {
        }

        public static void BuildStack()
        {
        }
    }
}
