// The host's part (what Unity and the native Android app do): starts the server stand-in, hands the start message to
// the Android stand-in, builds scenes when the code loads them, runs frames and plays the user's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    public static class Host
    {
        public static StubServer.StubServer Server;

        /// <summary>Starts the server stand-in over a data folder and points the web stand-in at it.</summary>
        public static string StartServer(string dataFolder)
        {
            Server?.Stop();
            Server = new StubServer.StubServer(dataFolder) { Log = line => StubEngine.Report("[Server] " + line) };
            string url = Server.Start(0);
            Environment.SetEnvironmentVariable("STUB_SERVER", url);
            return url;
        }

        /// <summary>The sample data shipped in stubs/ServerData.</summary>
        public static string SampleData()
        {
            for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "stubs", "ServerData"))) return Path.Combine(dir, "stubs", "ServerData");
            throw new DirectoryNotFoundException("stubs/ServerData");
        }

        /// <summary>Gives the native app's start message, builds the first scene and sends focus.</summary>
        public static void Start(string startMessage)
        {
            AndroidJavaObject.StartMessage = startMessage;
            Scenes.Register();
            StubEngine.LoadFirstScene(Scenes.First);
            StubEngine.Frame();
            StubEngine.SendToAll("OnApplicationFocus", true);
        }

        /// <summary>One input step: "click:PATH", "stick:X,Y", "release", "key:NAME", "tap:X,Y", "add:TYPE", "focus".</summary>
        public static void Step(string step)
        {
            string[] p = step.Split(new[] { ':' }, 2);
            string arg = p.Length > 1 ? p[1] : "";
            float[] xy = arg.Contains(",") ? arg.Split(',').Select(float.Parse).ToArray() : null;
            switch (p[0])
            {
                case "click": StubInput.Click(arg); break;
                case "key": StubEngine.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "tap": StubEngine.Tap(xy[0], xy[1]); break;
                case "add": DevScenes.Add(arg); break;
                case "focus": StubEngine.SendToAll("OnApplicationFocus", true); break;
                default: throw new ArgumentException("unknown step " + step);
            }
        }
    }

    static class StubTypes
    {
        public static Type Find(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? throw new ArgumentException("no type " + name);
    }
}
