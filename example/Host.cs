// The host's part (what Unity and the native Android app do): starts the server stand-in, hands the start message to
// the Android stand-in, builds scenes when the code loads them, runs frames and plays the user's input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>One input step: "click:PATH", "stick:X,Y", "release", "drag:PATH,X1,Y1,X2,Y2", "key:NAME", "tap:X,Y", "add:TYPE", "focus",
        /// "call:TYPE.METHOD(ARG,...)" or "call:TYPE.FIELD" (a static, or the scene's TYPE's), "dump:ROOT", "webclose", "swipe:PATH>DX".</summary>
        public static void Step(string step)
        {
            string[] p = step.Split(new[] { ':' }, 2);
            string arg = p.Length > 1 ? p[1] : "";
            float[] xy = p[0] != "call" && p[0] != "drag" && arg.Contains(",") ? arg.Split(',').Select(float.Parse).ToArray() : null;
            switch (p[0])
            {
                case "click": StubInput.Click(arg); break;
                case "key": StubEngine.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "tap": StubEngine.Tap(xy[0], xy[1]); break;
                case "stick": UnityEngine.Object.FindObjectOfType<ETCJoystick>().StubMove(new Vector2(xy[0], xy[1])); break;
                case "release": UnityEngine.Object.FindObjectOfType<ETCJoystick>().StubRelease(); break;
                case "drag": xy = arg.Split(',').Skip(1).Select(float.Parse).ToArray();
                    StubInput.Drag(StubInput.Find(arg.Split(',')[0]), new Vector2(xy[0], xy[1]), new Vector2(xy[2], xy[3]), 4); break;
                case "add": DevScenes.Add(arg); break;
                case "focus": StubEngine.SendToAll("OnApplicationFocus", true); break;
                case "webclose": foreach (UniWebView w in UnityEngine.Object.FindObjectsOfType<UniWebView>()) w.StubClose(); break;
                case "call": Call(arg); break;
                case "swipe": Drag(arg.Split('>')); break;
                case "dump": Dump(StubInput.Find(arg), ""); break;
                default: throw new ArgumentException("unknown step " + step);
            }
        }

        /// <summary>Calls a method as the code's callers do: static, on Singleton&lt;T&gt;.Instance or on the scene's T.
        /// Arguments by parameter type; empty = default or null; an Action parameter reports when it runs.</summary>
        static void Call(string call)
        {
            int open = call.IndexOf('('), dot = call.LastIndexOf('.', open < 0 ? call.Length - 1 : open);
            Type type = (StubEngine.FindType(call.Substring(0, dot)) ?? throw new ArgumentException("no type " + call));
            if (open < 0)
            {
                MemberInfo f = type.GetMember(call.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy).First();
                object owner = f is FieldInfo fs && fs.IsStatic || f is PropertyInfo ps && ps.GetMethod.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
                object v = f is FieldInfo fi ? fi.GetValue(owner) : ((PropertyInfo)f).GetValue(owner);
                StubEngine.Report("[Host] " + call + " = " + (v is System.Collections.IEnumerable e && !(v is string) ? string.Join("; ", e.Cast<object>()) : v));
                return;
            }
            string name = call.Substring(dot + 1, open - dot - 1);
            string[] args = call.Substring(open + 1, call.Length - open - 2).Split(',');
            if (args.Length == 1 && args[0] == "") args = new string[0];
            MethodInfo m = type.GetMethods().First(x => x.Name == name && x.GetParameters().Length >= args.Length);
            object target = m.IsStatic ? null : typeof(Component).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectOfType(type)
                : type.BaseType.GetProperty("Instance").GetValue(null);
            object[] values = m.GetParameters().Select((p, i) => Arg(p, i < args.Length ? args[i] : "")).ToArray();
            object r = m.Invoke(target, values);
            if (r != null) StubEngine.Report("[Host] " + name + " -> " + r);
        }
        static object Arg(ParameterInfo p, string a)
        {
            Type t = p.ParameterType;
            if (t == typeof(Action)) return (Action)(() => StubEngine.Report("[Host] " + p.Name + " ran"));
            if (a == "") return p.HasDefaultValue ? p.DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return Enum.Parse(t, a);
            return t == typeof(object) ? a : Convert.ChangeType(a, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>"PATH>DX": a horizontal swipe of DX pixels from the object's centre.</summary>
        static void Drag(string[] a)
        {
            GameObject go = StubInput.Find(a[0]);
            Vector2 from = StubInput.ScreenPosition(go);
            StubInput.Drag(go, from, from + new Vector2(float.Parse(a[1]), 0), 3);
        }

        /// <summary>Prints an object and its active children, with the text a Text shows.</summary>
        static void Dump(GameObject go, string indent)
        {
            if (go == null || !go.activeInHierarchy) return;
            var text = go.GetComponent<UnityEngine.UI.Text>();
            StubEngine.Report("[Host] " + indent + go.name + (text != null ? " \"" + text.text + "\"" : ""));
            foreach (Transform c in go.transform) Dump(c.gameObject, indent + "  ");
        }
    }
}
