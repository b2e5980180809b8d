// Test fixture: one world per test run (the app keeps static state, as a Unity player does), reset between tests.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>Clears the world, PlayerPrefs and what the host recorded; starts the server over a fresh data folder.</summary>
    public static string Fresh()
    {
        StubEngine.Reset(false);
        PlayerPrefs.DeleteAll();
        AndroidJavaObject.NativeCalls.Clear();
        Switcher.currentMsg = string.Empty;
        // The app's host objects died with the world: CoroutineMgr's is made again, the drivers on their next use.
        CoroutineMgr.Instance = (CoroutineMgr)Activator.CreateInstance(typeof(CoroutineMgr), true);
        ZalraZo.Tools.TimeMgr.driver = null;
        TimeLine.Driver = null;
        string data = Path.Combine(Path.GetTempPath(), "scenic-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Host.StartServer(data);
        return data;
    }

    /// <summary>Writes a data file for the server stand-in.</summary>
    public static void Serve(string data, string path, string body)
    {
        string file = Path.Combine(data, path.TrimStart('/'));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, body);
    }

    public static string[] Native(string method) =>
        AndroidJavaObject.NativeCalls.Where(c => c.method == method).Select(c => c.arg).ToArray();
}
