/*
 * Checks the start path and the module registry. A start message loads its scene once and is
 * passed on to the native app, and ReturnToAndroid sends one empty return. ModuleMgr creates,
 * looks up and releases modules by type name.
 */
using System.Linq;
using Example;
using RENVARIX.Module;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartMessageRunsItsLoaderOnceAndTellsTheNativeApp()
    {
        World.Fresh();
        string msg = "{\"type1\":\"GameBall\",\"type2\":\"UnityGame\",\"para\":\"\"}";
        string built = null;
        Host.Start(msg);
        // The scene is registered after Host.Start because the loading runs only on the following
        // Frame.
        StubEngine.RegisterScene(-1, "CrazyBall", () => built = "CrazyBall");
        StubEngine.Frame();
        Assert.Equal("CrazyBall", built);
        Assert.Equal(new[] { msg }, World.Native("SetStartUnityMsg"));
        Assert.Equal("UnityGame", Switcher.msgObjectFromNative.type2);

        built = null;
        // A focus event with no new start message must neither reload the scene nor report to the
        // native app again.
        StubEngine.SendToAll("OnApplicationFocus", true);
        StubEngine.Frame();
        Assert.Null(built);
        Assert.Single(World.Native("SetStartUnityMsg"));
    }

    [Fact]
    public void ReturnReachesTheNativeApp()
    {
        World.Fresh();
        Switcher.ReturnToAndroid();
        Assert.Equal(new[] { "" }, World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void ModulesAreCreatedOnceByNameAndReleased()
    {
        World.Fresh();
        var mgr = Singleton<ModuleMgr>.Instance;
        mgr.ReleaseAll();
        BaseModule m = mgr.CreateModule("GameRandomEntry");
        Assert.NotNull(m);
        // An unknown name and a second create of a live name both return null, and the first
        // instance stays registered.
        Assert.Null(mgr.CreateModule("NoSuchModule"));
        Assert.Null(mgr.CreateModule("GameRandomEntry"));
        Assert.Same(m, mgr.GetModule("GameRandomEntry"));
        mgr.ReleaseModule("GameRandomEntry");
        Assert.Null(mgr.GetModule("GameRandomEntry"));
        // A name whose type does not resolve is not kept, so releasing it or all goes through.
        mgr.ReleaseModule("NoSuchModule");
        mgr.CreateModule("GameRandomEntry");
        mgr.ReleaseAll();
        Assert.Null(mgr.GetModule("GameRandomEntry"));
    }
}
