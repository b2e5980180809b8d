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
        StubEngine.LogSink = Environment.GetEnvironmentVariable("TEST_LOG") is string log ? l => File.AppendAllText(log, l + "\n") : null;
        StubEngine.Reset(go => go.name == "CoroutineMgr");
        Singleton<RENVARIX.UI.UIMgr>.Instance.panels.Clear();
        Singleton<RENVARIX.Module.ModuleMgr>.Instance.ReleaseAll();
        Singleton<RENVARIX.Data.DataProxy>.Instance.Clear();
        PlayerPrefs.DeleteAll();
        AndroidJavaObject.NativeCalls.Clear();
        Switcher.currentMsg = string.Empty;
        // The timer drivers died with the world; they are made again on their next use.
        ZalraZo.Tools.TimeMgr.driver = null;
        RENVARIX.Core.Camera.TCameraController.switching = false;
        TimeLine.Driver = null;
        string data = Path.Combine(Path.GetTempPath(), "scenic-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Host.StartServer(data);
        return data;
    }

    /// <summary>A fresh world whose server answers from a copy of the sample data.</summary>
    public static string FreshSample()
    {
        string dir = Fresh();
        ServeSample(dir);
        return dir;
    }

    /// <summary>Copies the sample data into a server data folder.</summary>
    public static void ServeSample(string dir)
    {
        string sample = Host.SampleData();
        foreach (string f in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            Serve(dir, Path.GetRelativePath(sample, f), File.ReadAllText(f));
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
