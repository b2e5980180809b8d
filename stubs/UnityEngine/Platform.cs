// Stand-ins for Unity's Time, Debug, PlayerPrefs (in memory), Application, Screen, Input (fed by the runner) and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime => StubEngine.FrameStep * timeScale;
        public static float unscaledDeltaTime => StubEngine.FrameStep;
        public static float unscaledTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Time advances by the unscaled step, so time and unscaledTime always match and timeScale
        /// never affects Time.time; in Unity, Time.time advances by the scaled deltaTime.
        /// </summary>
        internal static void Advance() { frameCount++; time += StubEngine.FrameStep; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            StubEngine.Report((type == LogType.Log ? "[Log] " : "[" + type + "] ") + text);
            if (type == LogType.Error || type == LogType.Exception) lock (StubEngine.Errors) StubEngine.Errors.Add(text);
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static void SetFloat(string key, float value) => s_Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => s_Values.ContainsKey(key);
        public static void DeleteKey(string key) => s_Values.Remove(key);
        public static void DeleteAll() => s_Values.Clear();
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string s_DataPath;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>From the setting STUB_NETWORK (NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork); default local area.</summary>
        public static NetworkReachability internetReachability =>
            Enum.TryParse(Environment.GetEnvironmentVariable("STUB_NETWORK"), out NetworkReachability r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>A folder under the temp folder (setting STUB_DATA_PATH overrides it).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    s_DataPath = Environment.GetEnvironmentVariable("STUB_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "scenic-guide-data");
                    Directory.CreateDirectory(s_DataPath);
                }
                return s_DataPath;
            }
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4 }
    public enum DeviceOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;
        /// <summary>
        /// The screen size is fixed here at 1080 by 1920, swapped in landscape, and dpi is always
        /// 440; Unity reports the real display's values.
        /// </summary>
        const int Long = 1920, Short = 1080;
        public static ScreenOrientation orientation
        {
            get => s_Orientation;
            // A new orientation takes effect at once and is logged through the runner.
            set { s_Orientation = value; StubEngine.Report("[Screen] orientation " + value); }
        }
        static bool Landscape => s_Orientation == ScreenOrientation.LandscapeLeft || s_Orientation == ScreenOrientation.LandscapeRight;
        public static int width => Landscape ? Long : Short;
        public static int height => Landscape ? Short : Long;
        public static float dpi => 440f;
    }
}
