// Stand-in for Unity's Android bridge. AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic("currentActivity")
// gives the native app's activity: GetStartUnityMsg answers the host's start message, GetH5LoginInfo the setting
// STUB_LOGIN_INFO (empty: not logged in), GetOSType 1, PickImage (the gallery) the file named by STUB_PICKED_IMAGE (empty: cancelled); every other call is recorded and printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>The start message the native app hands Unity (set by the host).</summary>
        public static string StartMessage = "";
        /// <summary>Every call that reached the native app: method and argument.</summary>
        public static readonly List<(string method, string arg)> NativeCalls = new List<(string, string)>();

        public T Call<T>(string methodName, params object[] args)
        {
            object r = Answer(methodName, args);
            return r == null ? default : (T)Convert.ChangeType(r, typeof(T));
        }
        public virtual T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default;
        }
        public void Dispose() { }

        object Answer(string method, object[] args)
        {
            string arg = args == null || args.Length == 0 ? "" : string.Join(",", args);
            switch (method)
            {
                case "GetStartUnityMsg": return StartMessage;
                case "GetH5LoginInfo": return Environment.GetEnvironmentVariable("STUB_LOGIN_INFO") ?? "";
                case "GetOSType": return 1;
                case "PickImage": return Environment.GetEnvironmentVariable("STUB_PICKED_IMAGE") ?? "";
            }
            lock (NativeCalls) NativeCalls.Add((method, arg));
            StubEngine.Report("[Native] " + method + "(" + arg + ")");
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
