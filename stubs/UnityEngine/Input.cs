// Stand-in for Unity's Input: mouse, touches, keys, gyro and device orientation, fed by the runner (StubEngine.Press/Release/Key).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Moved is missing here, so Stationary, Ended and Canceled have lower numbers than in Unity.
    /// </summary>
    public enum TouchPhase { Began, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>
    /// Only three keys exist here, at Unity's numbers.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, L = 108 }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static bool s_MouseDown, s_MouseUp;
        static Vector2 s_LastPos;
        static readonly List<Touch> s_Touches = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>
        /// Only button 0 ever reports here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        internal static void Press(Vector2 p)
        {
            mousePosition = p; s_LastPos = p;
            s_MouseDown = true;
            s_Touches.Clear();
            s_Touches.Add(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
        }
        internal static void Release()
        {
            s_MouseUp = true;
            if (s_Touches.Count > 0) s_Touches[0] = new Touch { fingerId = 0, position = s_LastPos, phase = TouchPhase.Ended, tapCount = 1 };
        }
        internal static void KeyDown(KeyCode k) { s_Held.Add(k); s_Down.Add(k); }
        internal static void KeyUp(KeyCode k) { s_Held.Remove(k); s_Up.Add(k); }

        internal static void EndFrame()
        {
            s_MouseDown = s_MouseUp = false;
            s_Down.Clear(); s_Up.Clear();
            for (int i = s_Touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_Touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) s_Touches.RemoveAt(i);
                else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touches[i] = t; }
            }
        }
    }
}
