// Starts the app as the native app does: Example '<start message JSON | @file>' [--data DIR] [--frames N] [FRAME:STEP ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments it only prints the usage line and exits with code 2, before any
            // host is started.
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Example '<start message JSON | @file>' [--data DIR] [--frames N] [FRAME:STEP ...]");
                return 2;
            }
            // A first argument starting with @ names a file whose text is the start message, so
            // "@start.json" reads start.json; any other first argument is the message itself.
            string msg = args[0].StartsWith("@") ? File.ReadAllText(args[0].Substring(1)) : args[0];
            string data = Host.SampleData();
            int frames = 300;
            // Steps keyed by frame number; several steps given for one frame keep their
            // command-line order.
            var steps = new SortedDictionary<int, List<string>>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--frames") frames = int.Parse(args[++i]);
                else
                {
                    // Split at the first colon only, so "12:open:a" becomes frame 12 with the step
                    // "open:a".
                    string[] p = args[i].Split(new[] { ':' }, 2);
                    int at = int.Parse(p[0]);
                    if (!steps.ContainsKey(at)) steps[at] = new List<string>();
                    steps[at].Add(p[1]);
                }
            }
            Console.WriteLine("[Host] server " + Host.StartServer(data));
            Host.Start(msg);
            // Frames count from 1; a frame's steps run before that frame's StubEngine.Frame, and
            // steps numbered 0 or above the frame count never run.
            for (int f = 1; f <= frames; f++)
            {
                if (steps.TryGetValue(f, out var list))
                    foreach (string s in list) { StubEngine.Report("[Host] step " + s); Host.Step(s); }
                StubEngine.Frame();
            }
            Host.Server.Stop();
            // The exit code is 0 only when StubEngine.Errors is empty after the last frame, else
            // 1.
            return StubEngine.Errors.Count == 0 ? 0 : 1;
        }
    }
}
