/*
 * Runs the program's scenes, helpers and network code on the stub engine and checks the results.
 * Each test starts with World.Fresh, drives the program with Host.Step strings ("add:", "click:",
 * "key:") and advances time with StubEngine.Frame, Frames or RunUntil. It then checks scene
 * objects, exact StubEngine.Logs lines and the requests recorded by Host.Server. World.Serve,
 * given the path that Fresh returns, supplies a canned body for a request; a load made before its
 * body is served fails. Singletons, module registrations and other static fields persist from one
 * test to the next, so some tests reset them first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Assets.Script.Common;
using ELTEFEN.Common;
using Example;
using RENVARIX.Data;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using SGF.Module.Example;
using SGF.Module.Framework;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;
using ZalraZo.Tools;

/// <summary>
/// Test component whose counters record how often the pool called its IPool Init and Release hooks;
/// the pool test reads both counters on a reused object.
/// </summary>
public class PoolItem : MonoBehaviour, IPool
{
    public int inits, releases;
    public void Init() => inits++;
    public void Release() => releases++;
}

public class DevTests
{
    /// <summary>
    /// Contains on the log collection matches whole lines only, including the "[Log] " prefix, so a
    /// partial line never counts.
    /// </summary>
    static bool Logged(string line) => StubEngine.Logs.Contains(line);

    [Fact]
    public void TimelineDemoPlaysPausesAndRebindsTheCharacterAndLight()
    {
        World.Fresh();
        Host.Step("add:TestingScript");
        GameObject cube = GameObject.Find("SingleCube_Char"), light = GameObject.Find("NormalSunDirLight_yellow");
        var director = GameObject.Find("Timeline").GetComponent<PlayableDirector>();
        // Checked before OnStart, so the loop mode comes from adding the script, not from the
        // start button.
        Assert.Equal(DirectorWrapMode.Loop, director.extrapolationMode);
        Host.Step("click:TestingScript/OnStart");
        StubEngine.Frames(45);
        Assert.NotNull(GameObject.Find("new go"));
        Assert.Equal(1.5f, cube.transform.position.z, 2);
        Host.Step("click:TestingScript/OnPause");
        double paused = director.time;
        StubEngine.Frames(10);
        // Pausing must freeze director.time exactly, since the double is compared with no
        // tolerance.
        Assert.Equal(paused, director.time);
        Host.Step("click:TestingScript/OnResume");
        Host.Step("click:TestingScript/OnChangedChar");
        Host.Step("click:TestingScript/OnChangedLight");
        StubEngine.Frames(78);
        // Assert.False uses the engine object's bool conversion, which is false once the object is
        // destroyed, so both rebinds removed the original cube and light.
        Assert.False(cube);
        Assert.False(light);
        Assert.NotNull(GameObject.Find("NormalSunDirLight_red(Clone)"));
        Assert.True(GameObject.Find("MultiCube_Char(Clone)").transform.position.z > 4f);
        // After the rebinds and 78 more frames, the object that appeared after OnStart is gone
        // again.
        Assert.Null(GameObject.Find("new go"));
    }

    [Fact]
    public void PayTestPageShowsThePayUrlAndLogsTheAnswers()
    {
        string data = World.Fresh();
        // The served order body is what the page later logs word for word, which is how the first
        // wait knows this request finished.
        World.Serve(data, "pay@goods_id=100&area_id=1&YGJ_SetVideoTime=1", "{\"order_no\":\"7\"}");
        World.Serve(data, "public.json", "{\"data\":{\"pay_url\":\"https://pay.example/7\"}}");
        Host.Step("add:TestingPay");
        // RunUntil advances frames until the condition holds or the limit of 100 runs out, and
        // returns whether it held, so a timeout fails the assert instead of hanging.
        Assert.True(StubEngine.RunUntil(() => Logged("[Log] UI:{\"order_no\":\"7\"}"), 100));
        Assert.Equal("YOUR_USER_TOKEN", WebRequestHelper.userToken);
        Host.Step("click:TestingPay/OnBtPay");
        Text result = GameObject.Find("txtResult").GetComponent<Text>();
        // The pay button writes the pay_url from the public.json body into txtResult.
        Assert.True(StubEngine.RunUntil(() => result.text == "https://pay.example/7", 100));
        Host.Step("click:TestingPay/OnBtQueryOrder");
        Assert.True(StubEngine.RunUntil(() => Host.Server.Requests.Contains("POST /public/ service=App.Client_User.BuyVoiceiInfoByid"), 100));
        // Only the start of the request line is checked, so more characters may follow goods_id=1.
        Assert.Contains(Host.Server.Requests, r => r.StartsWith("POST /public/ service=App.Client_User.WapPayment&token=YOUR_PAYMENT_TOKEN&goods_id=1"));
    }

    [Fact]
    public void RoadEndTestSceneOpensThePanelWithTheSpotsNotVisited()
    {
        string data = World.Fresh();
        // Module, panel and response state are static and can survive from earlier tests; without
        // the null, the wait below could pass on a stale response.
        Singleton<ModuleMgr>.Instance.ReleaseModule("RoadEndHandler");
        Singleton<UIMgr>.Instance.panels.Clear();
        RoadEndHandler.scenicPointResponse = null;
        World.Serve(data, "scenic/spots@page=1&page_size=40&resort_id=1",
            "{\"list\":[{\"id\":90,\"name\":\"A\",\"video_info\":{\"video_id\":3,\"video_time\":2}},{\"id\":91,\"name\":\"B\",\"video_info\":{\"video_id\":4,\"video_time\":5}}]}");
        Host.Step("add:Test");
        Assert.True(StubEngine.RunUntil(() => RoadEndHandler.scenicPointResponse != null, 100));
        Assert.NotNull(GameObject.Find("Canvas/Layer5"));
        Host.Step("click:Test/RoadEndBtnClick");
        // The first click marks the first listed spot, id 90, as visited, with a running total of
        // 1.
        Assert.True(Logged("[Log] 你刚游览完景点：90现在已游览总数：1"));
        // After the L key the panel holds exactly one item, for spot 91, the only one not visited,
        // with that spot's id, name, video id and video time.
        Host.Step("key:L");
        UnTourItem item = Assert.Single(GameObject.Find("Canvas/Layer5/UIRoadEndPanel").GetComponentsInChildren<UnTourItem>());
        Assert.Equal((91L, "B", 4L, 5f), (item.sID, item.sNameTex.text, item.videoID, item.videoTime));
    }

    [Fact]
    public void RoadEndButtonStopsAfterTheLastSpot()
    {
        World.Fresh();
        Singleton<ModuleMgr>.Instance.ReleaseModule("RoadEndHandler");
        Host.Step("add:Test");
        // One frame runs before the clicks, so the added script's start-up work is done.
        StubEngine.Frame();
        for (int i = 0; i < 14; i++) Host.Step("click:Test/RoadEndBtnClick");
        // With no spots list served, the spots come from the data that Fresh sets up; after 14
        // clicks the log must show spot 102 with a total of 13 and also the completion line.
        Assert.True(Logged("[Log] 你刚游览完景点：102现在已游览总数：13"));
        Assert.True(Logged("[Log] 景点全部游览完毕"));
    }

    [Fact]
    public void KeyedTimelineFiresEachEventOnceThenStopsAndReArms()
    {
        World.Fresh();
        var fired = new List<int>();
        var line = new TimeLine();
        line.AddEvt(0.1f, 1, fired.Add);
        line.AddEvt(0.5f, 2, fired.Add);
        // Start puts a TimeLineDriver object into the scene.
        line.Start(1f);
        Assert.NotNull(GameObject.Find("TimeLineDriver"));
        StubEngine.Frames(10);
        // With frames of about 1/30 s (see the timer test), 10 frames are about 0.33 s, past 0.1
        // but not 0.5, and 50 frames are about 1.67 s, past both and past the length of 1.
        Assert.Equal(new[] { 1 }, fired);
        StubEngine.Frames(40);
        Assert.Equal(new[] { 1, 2 }, fired);
        // The automatic stop must be logged exactly once.
        Assert.Single(StubEngine.Logs, "[Log] UI:时间线自动停止");
        line.Start(1f);
        line.Start(1f);
        StubEngine.Frames(40);
        // Two Starts in a row re-arm the line once: each event fires one more time, not twice.
        Assert.Equal(new[] { 1, 2, 1, 2 }, fired);
    }

    [Fact]
    public void TimersTickByCountUntilStoppedAndARepeatNameRestarts()
    {
        World.Fresh();
        TimeMgr mgr = Singleton<TimeMgr>.Instance;
        int a = 0, b = 0, c = 0;
        bool ended = false;
        // A count of 3 stops after three ticks and calls the end action; a count of 0 keeps
        // ticking until Stop.
        mgr.Start("T_count", 0.1f, 3, () => a++, () => ended = true);
        mgr.Start("T_ever", 0.1f, 0, () => b++);
        StubEngine.Frames(30);
        // Ten 0.1 s ticks of the endless timer in 30 frames is what puts a frame at about 1/30 s.
        Assert.Equal((3, true, 10), (a, ended, b));
        mgr.Stop("T_ever");
        StubEngine.Frames(10);
        Assert.Equal(10, b);
        // A name whose timer has ended can be started again and runs three more ticks.
        mgr.Start("T_count", 0.1f, 3, () => a++);
        StubEngine.Frames(30);
        Assert.Equal(6, a);
        mgr.Start("T_again", 0.5f, 1, () => c++);
        StubEngine.Frames(10);
        // Starting a running name again restarts its clock but keeps the first interval, count and
        // callback: 10 frames after the restart (about 0.33 s) nothing has fired, 16 frames (about
        // 0.53 s) pass 0.5 and add 1, and the +100 callback never runs.
        mgr.Start("T_again", 9f, 5, () => c += 100);
        StubEngine.Frames(10);
        Assert.Equal(0, c);
        StubEngine.Frames(6);
        Assert.Equal(1, c);
    }

    [Fact]
    public void QueuedActionsRunOnTheNextUpdateAndDriverTicksFromItsThread()
    {
        World.Fresh();
        int main = Environment.CurrentManagedThreadId, ran = 0;
        ThreadHelper helper = ThreadHelper.Instance;
        var t = new Thread(() => { helper.Execute(() => ran = Environment.CurrentManagedThreadId); helper.Execute(() => ran *= -1); });
        t.Start();
        t.Join();
        // Actions queued from another thread do not run until the next main-loop update.
        Assert.Equal(0, ran);
        StubEngine.Frame();
        // -main shows both actions ran on the test's thread in queue order: the first stores the
        // thread id and the second negates it.
        Assert.Equal(-main, ran);
        // This action queues another and then throws; 11 after three frames (1 + 10) shows the
        // throw is contained and the nested action still runs.
        helper.Execute(() => { ran = 1; helper.Execute(() => ran += 10); throw new InvalidOperationException("queued"); });
        StubEngine.Frames(3);
        Assert.Equal(11, ran);
        int other = main;
        var ticked = new ManualResetEventSlim();
        // Once the Driver exists, its DriverLoop is called from a thread other than the test's;
        // the test waits up to 3 seconds for the first call.
        var driver = new Driver { DriverLoop = dt => { other = Environment.CurrentManagedThreadId; ticked.Set(); } };
        Assert.True(ticked.Wait(3000));
        driver.DriverLoop = null;
        Assert.NotEqual(main, other);
    }

    [Fact]
    public void AClickOnEmptySpaceClearsTheLastHitAndScreenPointsGoThroughTheUiCamera()
    {
        World.Fresh();
        new GameObject("Cam") { tag = "MainCamera" }.AddComponent<Camera>().orthographic = true;
        var target = new GameObject("Target") { tag = "Player" };
        // A plain Collider2D is a zero-size box at the object's origin in the stubs, so only a
        // press that maps onto that point hits it, as the screen centre does under this
        // orthographic camera.
        target.AddComponent<Collider2D>();
        StubEngine.Press(Screen.width / 2f, Screen.height / 2f);
        ClickInfo info = MouseRayClicker2D.GetMouseRayHit();
        Assert.Equal((target, "Target", "Player"), (info.clickObj, info.clickName, info.clickTag));
        StubEngine.Press(1, 1);
        // Passing the previous info back reuses that object; a press on empty space resets its
        // object to null and its name and tag to empty strings.
        Assert.Same(info, MouseRayClicker2D.GetMouseRayHit(info));
        Assert.Equal(((GameObject)null, "", ""), (info.clickObj, info.clickName, info.clickTag));

        var ui = new GameObject("UICam") { tag = "UICamera" }.AddComponent<Camera>();
        ui.orthographic = true;
        ui.transform.position = new Vector3(0, 0, -10);
        Transform panel = new GameObject("Panel", typeof(RectTransform)).transform;
        // With a UICamera-tagged orthographic camera present, the screen centre maps to the
        // panel's local origin.
        Assert.Equal(Vector2.zero, panel.ConvertScreenPointToUI(new Vector2(Screen.width / 2f, Screen.height / 2f)));
    }

    [Fact]
    public void TimelineBundlesLoadedTogetherBothArriveAFailedOneIsNotKeptAndFormPostsSayForm()
    {
        string data = World.Fresh();
        const string url = "https://media.example/tl/t21.bundle";
        var loaded = new List<TimelineProxy>();
        TimelineHelper.AddTimelineBundle(new GameObject("A"), "t21", url, loaded.Add);
        StubEngine.Frames(3);
        // The bundle is not served yet, so this load delivers nothing; the later loads succeed
        // only because the failed one was not kept.
        Assert.Empty(loaded);
        // The served bundle is the sample road101 bundle with its name changed to t21.
        World.Serve(data, "tl/t21.bundle", File.ReadAllText(Path.Combine(Host.SampleData(), "tl/road101.bundle")).Replace("road101", "t21"));
        TimelineHelper.AddTimelineBundle(new GameObject("A"), "t21", url, loaded.Add);
        TimelineHelper.AddTimelineBundle(new GameObject("B"), "t21", url, loaded.Add);
        StubEngine.Frames(3);
        // Two loads of the same bundle made in the same frame each get a proxy with a timeline
        // asset bound.
        Assert.Equal(2, loaded.Count);
        Assert.All(loaded, p => Assert.NotNull(p.Director.playableAsset));

        string type = null;
        WebRequestHelper.Post("https://api.example/form", new Dictionary<string, string> { ["a"] = "1" }, r => type = r.GetRequestHeader("Content-Type"));
        Assert.True(StubEngine.RunUntil(() => type != null, 10));
        // A dictionary body is sent as form data, and the server records its path and encoded body
        // as "POST /form a=1".
        Assert.Equal("application/x-www-form-urlencoded", type);
        Assert.Contains("POST /form a=1", Host.Server.Requests);
    }

    [Fact]
    public void PoolReusesReleasedObjectsAndCallsTheirHooks()
    {
        World.Fresh();
        string root = Path.Combine(Path.GetTempPath(), "scenic-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "Pool"));
        // The JSON describes an object named Item with one PoolItem component, loaded from the
        // added root by the path Pool/Item.
        File.WriteAllText(Path.Combine(root, "Pool", "Item.json"), "{\"name\":\"Item\",\"components\":[{\"type\":\"PoolItem\"}]}");
        Resources.Roots.Add(root);
        GameObject first = OPoolManager.Instantiate("Pool/Item");
        OPoolManager.Destroy(first);
        // Destroying through the pool only deactivates the object, so it can be handed out again.
        Assert.False(first.activeSelf);
        GameObject again = OPoolManager.Instantiate("Pool/Item"), second = OPoolManager.Instantiate("Pool/Item");
        Resources.Roots.Remove(root);
        Assert.Same(first, again);
        Assert.NotSame(first, second);
        Assert.True(again.activeSelf);
        // The reused object was initialised at both instantiations and released once, which gives
        // (2, 1).
        Assert.Equal((2, 1), (again.GetComponent<PoolItem>().inits, again.GetComponent<PoolItem>().releases));
        // New pooled objects are parented under a holder named after the resource path.
        Assert.Equal("Pool/Item", second.transform.parent.name);
        // An object that never came from the pool has no pool to go back to; this is logged, and
        // nothing throws out of the call.
        OPoolManager.Destroy(new GameObject("stray"));
        Assert.True(Logged("[Log] 不存在这个池"));
    }

    [Fact]
    public void ModuleSampleCreatesModulesByNameAndTheirEventsReachListeners()
    {
        World.Fresh();
        Host.Step("add:SGF.Module.Example.Example_Module");
        StubEngine.Frame();
        // Starting the sample creates ModuleA and ModuleB by name and logs each creation.
        Assert.True(Logged("[Log] Create() Lua = ModuleA") && Logged("[Log] Create() Lua = ModuleB"));
        var got = new List<object>();
        ServiceModule<ModuleC>.Instance.onEvent.AddListener(got.Add);
        ServiceModule<ModuleC>.Instance.DoSomething();
        // DoSomething raises onEvent once, with a null argument.
        Assert.Equal(new object[] { null }, got);
    }

    [Fact]
    public void SceneHelpersFollowTurnLoopShowAndPlay()
    {
        World.Fresh();
        Host.Step("add:LockRotation");
        Host.Step("add:TestFollow");
        var follow = GameObject.Find("TestFollow").GetComponent<TestFollow>();
        follow.worldCam.transform.position = new Vector3(0, 0, -10);
        // The camera sits 10 units back and the target is up and to the right of the origin, so
        // the target's screen point lies right of centre.
        follow.target.position = new Vector3(1, 1, 0);
        Host.Step("add:TestLoopContent");
        Host.Step("add:ArrowManager");
        Host.Step("add:EditorPlayVideo");
        Host.Step("add:TestOriChange");
        StubEngine.Frame();
        Vector3 screen = follow.worldCam.WorldToScreenPoint(follow.target.position);
        // TestFollow uses the target's screen x and y directly as the UI element's anchored
        // position.
        Assert.Equal(new Vector2(screen.x, screen.y), follow.ui.anchoredPosition);
        Assert.True(screen.x > Screen.width / 2f);
        Assert.Equal(Quaternion.Euler(0, 90, 0), GameObject.Find("LockRotation").transform.rotation);
        Transform content = GameObject.Find("Content").transform;
        Assert.Equal(6, content.childCount);
        // The loop content builds six items, and the one at index 5 reads "5".
        Assert.Equal("5", content.GetChild(5).Find("Text").GetComponent<Text>().text);

        GameObject.Find("ArrowManager").GetComponent<ArrowManager>().OpenArrow(false);
        Assert.False(GameObject.Find("Arrow").GetComponent<MeshRenderer>().enabled);
        Host.Step("click:EditorPlayVideo/TestPlay");
        StubEngine.Frame();
        Assert.True(Logged("[Video] Video: play"));
        Assert.True(Logged("[Log] UI:PlayNow"));

        var ori = GameObject.Find("TestOriChange").GetComponent<TestOriChange>();
        ori.OpenLandscape(true);
        Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
        StubEngine.Frame();
        // Once landscape is allowed, a landscape device orientation takes effect on the next
        // frame.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        ori.ChangeOri(4);
        Assert.Equal(AndroidStatusBar.States.Hidden, AndroidStatusBar.statusBarState);
        ori.OpenLandscape(false);
        Input.deviceOrientation = DeviceOrientation.Portrait;
        // Portrait holds with no frame in between, right after landscape is turned off and the
        // device reports Portrait.
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

        bool right = false;
        Host.Step("add:TestWeb");
        Host.Step("click:TestWeb/OnCheck");
        Assert.Equal("nice", GameObject.Find("ConfirmDialog(Clone)/Dialog/txtContent").GetComponent<Text>().text);
        ConfirmDialog.ShowSelect("", "", "l", "r", null, () => right = true);
        // btConfirm runs the last callback given to ShowSelect, and the dialog is gone two frames
        // later.
        Host.Step("click:ConfirmDialog(Clone)/Dialog/Buttons/btConfirm");
        StubEngine.Frames(2);
        Assert.True(right);
        Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));
    }

    [Fact]
    public void StartInfoReloadDelayedLoadsAndFetchesWork()
    {
        string data = World.Fresh();
        string msg = new TestStartInfo().GetTestStartInfo(SwitchType.Roaming, 5);
        var start = JsonUtility.FromJson<MsgBetweenUnityAndNative>(msg);
        // The generated start message, read back with JsonUtility, names the entry step and
        // carries scenic id 5 inside its JSON para string.
        Assert.Equal(("EnterScenic", "GoScenicBeginVideo"), (start.type1, start.type2));
        Assert.Equal(5, Newtonsoft.Json.JsonConvert.DeserializeObject<EnterScenicPara>(start.para).ScenicID);
        new Assets.Script.TestUsedData().OnTestAliPay();
        // The pay call reaches the native side once, through CallWebView with an empty argument.
        Assert.Equal(new[] { "" }, World.Native("CallWebView"));

        int builds = 0;
        StubEngine.RegisterScene(-1, "T_Game", () => builds++);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("T_Game", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        StubEngine.Frame();
        Switcher.ReloadScene("T_Game");
        StubEngine.Frames(5);
        // The additive load builds the scene once and the reload builds it again, which makes two
        // builds.
        Assert.Equal(2, builds);

        GameObject made = null;
        bool called = false;
        Singleton<ResMgr>.Instance.InstanceGameObjectAsync(0.2f, "Prefabs/Chars/InstaniteGo", g => made = g);
        CoroutineMgr.Start(CoroutineMgr.Instance.DelayCall(0.2f, () => called = true));
        StubEngine.Frames(5);
        // Both waits are 0.2 s: at about 1/30 s per frame, 5 frames (about 0.17 s) are too few and
        // 8 frames (about 0.27 s) are enough.
        Assert.Null(made);
        Assert.False(called);
        StubEngine.Frames(3);
        Assert.Equal("InstaniteGo(Clone)", made.name);
        Assert.True(called);

        World.Serve(data, "guide/a.txt", "hello");
        World.Serve(data, "guide/a.mp3", "ID3");
        string local = Path.Combine(data, "local.txt");
        File.WriteAllText(local, "on disk");
        string text = null, fromDisk = null;
        AudioClip clip = null;
        HttpUtility.GetText("https://cdn.example/guide/a.txt", s => text = s);
        // GetText also accepts a plain file path and reads that file from disk.
        HttpUtility.GetText(local, s => fromDisk = s);
        HttpUtility.GetAudio("http://cdn.example/guide/a.mp3", a => clip = a);
        // The text, the disk read and the audio clip finish independently, and the wait needs all
        // three.
        Assert.True(StubEngine.RunUntil(() => text != null && fromDisk != null && clip != null, 100));
        Assert.Equal(("hello", "on disk"), (text, fromDisk));
    }
}
