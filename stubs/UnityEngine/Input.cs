// Stand-in for Unity's Input: mouse, touches, keys, gyro and device orientation, fed by the runner (StubEngine.Press/Release/Key).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
        public Vector3 userAcceleration { get; set; }
        public float updateInterval { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static Vector2 s_LastPos;
        static readonly List<Touch> s_Touches = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static int touchCount => s_Touches.Count;
        public static Touch[] touches => s_Touches.ToArray();
        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool anyKey => s_Held.Count > 0 || s_MouseHeld;
        public static bool anyKeyDown => s_Down.Count > 0 || s_MouseDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;

        internal static void Press(Vector2 p)
        {
            mousePosition = p; s_LastPos = p;
            s_MouseHeld = true; s_MouseDown = true;
            s_Touches.Clear();
            s_Touches.Add(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
        }
        internal static void Move(Vector2 p)
        {
            Vector2 delta = p - s_LastPos;
            mousePosition = p; s_LastPos = p;
            if (s_Touches.Count > 0) s_Touches[0] = new Touch { fingerId = 0, position = p, deltaPosition = delta, phase = TouchPhase.Moved, tapCount = 1 };
        }
        internal static void Release()
        {
            s_MouseHeld = false; s_MouseUp = true;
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
