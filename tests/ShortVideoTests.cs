/*
 * Drives the short-video scene end to end through Host.Start and StubEngine frames. Data serves a
 * two-clip feed and a task reply into a fresh World. Started waits until the manager of the given
 * type exists, and Feeding also waits for playback. Each test then steers the scene with clicks,
 * keys or native messages. It checks the player path, texts and mesh, the native calls recorded by
 * World.Native and the requests logged by Host.Server. Data must run before Started so the served
 * files exist when the scene asks for them. Tests that change a static switch or an environment
 * variable reset it in a finally block so later tests start clean.
 */
using System;
using System.Linq;
using Example;
using RENVARIX.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class ShortVideoTests
{
    /// <summary>
    /// Start message for the feed: type1 selects the short-video scene, type2 Home selects the
    /// random feed, and the empty para carries nothing.
    /// </summary>
    const string Home = "{\"type1\":\"ShortVideo\",\"type2\":\"Home\",\"para\":\"\"}";
    /// <summary>
    /// The two clips differ in scenic_id and type. The tests expect type 1 to show on the sphere
    /// mesh and type 2 on the plane, and the second clip's scenic_id 8 to reach the detail button.
    /// </summary>
    const string Feed = "{\"data\":[" +
        "{\"id\":11,\"name\":\"Sunrise\",\"description\":\"Lake\",\"video\":\"http://m/11.mp4\",\"scenic_id\":7,\"type\":1}," +
        "{\"id\":12,\"name\":\"Bridge\",\"description\":\"River\",\"video\":\"http://m/12.mp4\",\"scenic_id\":8,\"type\":2}]}";

    /// <summary>
    /// Builds a Scenic start message whose para is the clip JSON turned into a JSON string by
    /// JsonConvert.ToString, so the outer message holds it escaped. For id 21 the clip is named
    /// V21, its path ends in 21.mp4 and its scenic_id is 9.
    /// </summary>
    static string Scenic(long id) => "{\"type1\":\"ShortVideo\",\"type2\":\"Scenic\",\"para\":" +
        Newtonsoft.Json.JsonConvert.ToString("{\"id\":" + id + ",\"name\":\"V" + id + "\",\"description\":\"D\",\"video\":\"http://m/" + id + ".mp4\",\"scenic_id\":9,\"type\":1}") + "}";

    static string Data()
    {
        // World.Fresh returns the data directory that Serve writes into, and every later Serve
        // must be given this same value.
        string data = World.Fresh();
        World.Serve(data, "short-videos/random.json", Feed);
        World.Serve(data, "user/member/task.json", "{\"gain_exp\":3}");
        // StubLoaded collects web view URLs across tests, so it is cleared here for the
        // exact-sequence check in WebPagesPauseAndMuteUntilClosed.
        UniWebView.StubLoaded.Clear();
        return data;
    }

    static T Started<T>(string msg) where T : Object
    {
        Host.Start(msg);
        T mgr = null;
        // RunUntil steps frames until the lambda returns true. The assignment inside the lambda
        // keeps the found instance, and the assert fails if the scene never creates one.
        Assert.True(StubEngine.RunUntil(() => (mgr = Object.FindObjectOfType<T>()) != null));
        return mgr;
    }

    static ShortVideoManager Feeding()
    {
        Data();
        var m = Started<ShortVideoManager>(Home);
        Assert.True(StubEngine.RunUntil(() => m.player.Control.IsPlaying()));
        return m;
    }

    /// <summary>
    /// Copies the request log while holding a lock on the list, so assertions see a fixed snapshot.
    /// </summary>
    static string[] Requests() { lock (Host.Server.Requests) return Host.Server.Requests.ToArray(); }

    /// <summary>
    /// Fails the test at once if the path does not lead to something clickable.
    /// </summary>
    static void Click(string path) => Assert.True(StubInput.Click(path));

    [Fact]
    public void HomeFeedAsksByPositionAndLoopsTheVideosWithTheirTextsAndMeshes()
    {
        Data();
        // The stored position is sent as gps=longitude,latitude, so latitude 31.5 and longitude
        // 121.25 give gps=121.25,31.5 in the request.
        PlayerPrefs.SetFloat("syvitec.latitude", 31.5f);
        PlayerPrefs.SetFloat("syvitec.longitude", 121.25f);
        var m = Started<ShortVideoManager>(Home);
        Assert.True(StubEngine.RunUntil(() => m.player.Control.IsPlaying() && m.nameText.text == "Sunrise"));
        Assert.Contains("GET /short-videos/random?gps=121.25,31.5", Requests());
        Assert.Equal("Lake", m.desTextD.text);
        // Clip 11 has type 1 and uses the sphere mesh. After the switch, clip 12 with type 2 uses
        // the plane.
        Assert.Same(m.sphere, m.panoSphere.mesh);
        // Waiting for the second path shows that the feed advances by itself. The later wait for
        // 11.mp4 shows that it wraps around after the last clip instead of stopping.
        Assert.True(StubEngine.RunUntil(() => m.player.m_VideoPath == "http://m/12.mp4" && m.nameText.text == "Bridge"));
        Assert.Same(m.plane, m.panoSphere.mesh);
        Assert.Equal("River", m.desText.text);
        Assert.True(StubEngine.RunUntil(() => m.player.m_VideoPath == "http://m/11.mp4"));
        // Errors is compared with an empty array, so any error logged during the whole loop fails
        // the test.
        Assert.Equal(new string[0], StubEngine.Errors);
    }

    [Fact]
    public void HomeFeedWithoutStoredPositionAsksForTheDefault()
    {
        Data();
        var m = Started<ShortVideoManager>(Home);
        // With no stored position, the request falls back to fixed default coordinates.
        Assert.True(StubEngine.RunUntil(() => m.player.Control.CanPlay()));
        Assert.Contains("GET /short-videos/random?gps=120.14628,30.242906", Requests());
    }

    [Fact]
    public void ScenicMessageLoadsTheSceneOrSwitchesTheLoadedFeedAndReportsTheWatch()
    {
        Data();
        var m = Started<ShortVideoManager>(Scenic(21));
        // The toast text contains the gain_exp of 3 from the served task reply, which shows that
        // the reply to the watch report is read.
        Assert.True(StubEngine.RunUntil(() => World.Native("NativeToast").Length == 1));
        Assert.Equal("看短视频取得3经验", World.Native("NativeToast")[0]);
        // The watch is reported as a POST that names the task and gives the clip id 21 as
        // resource_id.
        Assert.Contains(Requests(), r => r.StartsWith("POST /user/member/task") && r.Contains("\"task_name\":\"TaskWatchVideo\",\"resource_id\":21"));
        Assert.Equal("http://m/21.mp4", m.player.m_VideoPath);
        // A scenic clip shows only the Back control, and the feed's Top and Buttom bars stay
        // hidden.
        Assert.True(m.Back.activeSelf && !m.Top.activeSelf && !m.Buttom.activeSelf);

        // Setting StartMessage and then sending OnApplicationFocus makes the app read a new start
        // message. Because the short-video scene is already loaded, the same manager is kept and
        // only its clip changes.
        AndroidJavaObject.StartMessage = Scenic(22);
        StubEngine.SendToAll("OnApplicationFocus", true);
        Assert.True(StubEngine.RunUntil(() => World.Native("NativeToast").Length == 2));
        Assert.Same(m, Object.FindObjectOfType<ShortVideoManager>());
        Assert.True(StubEngine.RunUntil(() => m.nameText.text == "V22"));
        Assert.True(StubEngine.RunUntil(() => StubEngine.Logs.Count(l => l.EndsWith("open http://m/22.mp4 (auto start)")) == 2));
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void GalleryAndDetailButtonsReturnToTheNativeAppWithTheShownVideosScenic()
    {
        var m = Feeding();
        // The gallery button advances to the next clip, so the detail button afterwards sends
        // Bridge's scenic_id 8.
        Click("Canvas/Top/btGallery");
        Assert.True(StubEngine.RunUntil(() => m.nameText.text == "Bridge"));
        Click("Canvas/DetailPanel/btDetail");
        // World.Native keeps every call in order. The detail request comes second, after an empty
        // return, and carries the scenic id as para.
        Assert.Equal(new[] { "", "{\"type1\":\"ChangeH5Page\",\"type2\":\"CallDetail\",\"para\":\"8\"}" }, World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void WatchTheScenicAreaStartsEnterScenicWhenLoggedIn()
    {
        var m = Feeding();
        // The login info is read from this environment variable. It is cleared in finally so other
        // tests see no login.
        Environment.SetEnvironmentVariable("STUB_LOGIN_INFO", "{\"UID\":\"5\",\"Token\":\"tk\",\"LoginState\":true}");
        try { Click("Canvas/DetailPanel/btWatch"); }
        finally { Environment.SetEnvironmentVariable("STUB_LOGIN_INFO", null); }
        Assert.Equal("EnterScenic", Switcher.msgObjectFromNative.type1);
        Assert.Equal("GoScenicBeginVideo", Switcher.msgObjectFromNative.type2);
        // The message made current is also pushed to the native side, so the last recorded
        // SetStartUnityMsg must equal it.
        Assert.Equal(Switcher.currentMsg, World.Native("SetStartUnityMsg").Last());
        EnterScenicPara p = Singleton<DataProxy>.Instance.enterScenicPara;
        // ScenicID 7 is the scenic_id of Sunrise, the clip shown first. The tuple also checks the
        // login fields taken from the environment variable and Home as previousScene.
        Assert.Equal((7L, "5", "tk", true, "Home"), (p.ScenicID, p.UID, p.Token, p.LoginState, p.previousScene));
    }

    [Theory]
    [InlineData("")]
    [InlineData("{\"UID\":\"-1\"}")]
    public void WatchTheScenicAreaLoggedOutGoesToTheAccountPage(string login)
    {
        Feeding();
        // Both an empty value and a UID of -1 count as logged out.
        Environment.SetEnvironmentVariable("STUB_LOGIN_INFO", login);
        try { Click("Canvas/DetailPanel/btWatch"); }
        finally { Environment.SetEnvironmentVariable("STUB_LOGIN_INFO", null); }
        Assert.Equal(new[] { "{\"type1\":\"ChangeH5Page\",\"type2\":\"Account\",\"para\":\"\"}" }, World.Native("returnAndroidNormal"));
        // Only the start message from Host.Start is recorded, so no EnterScenic switch took place.
        Assert.Single(World.Native("SetStartUnityMsg"));
        Assert.Equal("还没有登录，请先登录:)", GameObject.Find("ToastTip(Clone)").GetComponent<ToastTip>().txtContent.text);
    }

    [Fact]
    public void WebPagesPauseAndMuteUntilClosed()
    {
        var m = Feeding();
        // Each button opens a web page. The loop checks that opening pauses and mutes, and that
        // closing resumes play, restores volume 1 and destroys the web view, so one page's state
        // cannot carry into the next.
        foreach (string b in new[] { "btTicket", "btShop", "btMiniGame", "btAround" })
        {
            Click("Canvas/Top/" + b);
            Assert.False(m.player.Control.IsPlaying());
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(m.webviewPanel.activeSelf);
            Object.FindObjectOfType<UniWebView>().StubClose();
            // One frame has to pass after StubClose before the close takes effect.
            StubEngine.Frame();
            Assert.True(m.player.Control.IsPlaying());
            Assert.Equal(1f, AudioListener.volume);
            Assert.False(m.webviewPanel.activeSelf);
            Assert.Null(Object.FindObjectOfType<UniWebView>());
        }
        // The loaded URLs come in button order, and the shop entry is read from
        // ConfigVisibleFromServer rather than written out.
        Assert.Equal(new[] { "http://tickets.example/#/index/scenic?t=0&ch=01&type=renvarix&value=0", ConfigVisibleFromServer.shopURL,
            "https://h5.tourvideo.example/welcome/", "https://h5.tourvideo.example/welcome/plan2/" }, UniWebView.StubLoaded);
        Assert.Equal(new[] { "没有登录", "手机号:0" }, World.Native("NativeToast"));
    }

    [Fact]
    public void PlayPauseAndTheDetailPanelSlide()
    {
        var m = Feeding();
        // Pause shows at once, but after play one frame must pass before IsPlaying is true.
        Click("Canvas/Buttom/btPause");
        Assert.False(m.player.Control.IsPlaying());
        Click("Canvas/Buttom/btPlay");
        StubEngine.Frame();
        Assert.True(m.player.Control.IsPlaying());

        Click("Canvas/Buttom/btUp");
        Click("Canvas/DetailPanel/btDown");
        // Twenty frames let the slide finish. 330 is the open position and -400 the closed one,
        // both compared to three decimals.
        StubEngine.Frames(20);
        Assert.Equal(330f, m.detailPanel.anchoredPosition.y, 3);
        // The first Escape closes the open panel instead of counting toward quitting. The second
        // Escape, with the panel shut, still sends nothing to the native app.
        StubEngine.Key(KeyCode.Escape);
        StubEngine.Frames(20);
        Assert.Equal(-400f, m.detailPanel.anchoredPosition.y, 3);
        StubEngine.Key(KeyCode.Escape);
        Assert.Empty(World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void BackKeyQuitsTheFeedOnADoublePressOnly()
    {
        Feeding();
        StubEngine.Key(KeyCode.Escape);
        // Seventy frames between presses is too long for a double press, so the second press
        // starts a new count and only the third, right after it, quits.
        StubEngine.Frames(70);
        StubEngine.Key(KeyCode.Escape);
        Assert.Empty(World.Native("returnAndroidNormal"));
        StubEngine.Key(KeyCode.Escape);
        Assert.Equal(new[] { "QuitApplication" }, World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void BackKeyInAScenicVideoGoesBackToTheList()
    {
        Data();
        var m = Started<ShortVideoManager>(Scenic(21));
        // In a scenic clip a single Escape switches to Home: a new manager replaces the old one,
        // and nothing is sent to the native app.
        StubEngine.Key(KeyCode.Escape);
        Assert.Equal("Home", Switcher.msgObjectFromNative.type2);
        ShortVideoManager home = null;
        Assert.True(StubEngine.RunUntil(() => (home = Object.FindObjectOfType<ShortVideoManager>()) != m));
        Assert.True(StubEngine.RunUntil(() => home.player.Control.CanPlay()));
        Assert.Equal("Home", home.curSceneName);
        Assert.Empty(World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void TwoPlayerFeedPreparesTheNextClipOnTheOtherPlayer()
    {
        Data();
        // TwoPlayers is a static switch. It is reset in finally so other tests get the one-player
        // scene.
        ShortVideoScene.TwoPlayers = true;
        try
        {
            var m = Started<ShortVideoManager_2Player>(Home);
            // The two-player scene forces portrait orientation.
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.True(StubEngine.RunUntil(() => m.player1.Control.CanPlay()));
            // The first clip loads on player while the next one is already prepared on player1
            // before the switch.
            Assert.Equal(("http://m/11.mp4", "http://m/12.mp4"), (m.player.m_VideoPath, m.player1.m_VideoPath));
            Assert.True(m.player.Control.IsPlaying());
            Assert.Equal("Sunrise", m.nameText.text);
            Assert.True(StubEngine.RunUntil(() => m.player1.Control.IsPlaying()));
            // Once player1 takes over, sphere1 shows its picture and sphere is hidden. Player then
            // stays on 11.mp4 without playing while the name already reads Bridge.
            Assert.True(m.sphere1.enabled && !m.sphere.enabled);
            Assert.True(StubEngine.RunUntil(() => m.player.Control.CanPlay()));
            Assert.Equal("Bridge", m.nameText.text);
            Assert.Equal("http://m/11.mp4", m.player.m_VideoPath);
            Assert.False(m.player.Control.IsPlaying());
        }
        finally { ShortVideoScene.TwoPlayers = false; }
    }
}
