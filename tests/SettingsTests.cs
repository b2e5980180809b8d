/*
 * Covers the panels reached from the main panel after ScenicTests.EnterArea, plus standalone
 * scenes loaded with DevScenes.Add. Clicks go through Click, which asserts the object was found
 * and then advances a frame so panels open or close before the next check. Environment settings
 * such as STUB_NETWORK and STUB_PICKED_IMAGE are process-wide, so they are set only inside With.
 * The UI paths include layer names, so moving or renaming a panel breaks these lookups.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RENVARIX.Core;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, more menu, share, offline download, photo, on-screen log, consent page, remote config, scene helpers.</summary>
public class SettingsTests
{
    const string Main = "Canvas/Layer1/UIMainPanel/Top/";
    const string Dialog = "ConfirmDialog(Clone)/Dialog/";

    static UIMgr Mgr => Singleton<UIMgr>.Instance;
    static GameObject Find(string path) => StubInput.Find(path);
    /// <summary>
    /// The path doubles as the assertion message, so a failed lookup names the missing object. The
    /// extra frame lets spawned or destroyed panels settle.
    /// </summary>
    static void Click(string path) { Assert.True(StubInput.Click(path), path); StubEngine.Frame(); }

    /// <summary>Runs with a setting of the stand-ins, cleared afterwards (settings are process-wide).</summary>
    static void With(string setting, string value, Action run)
    {
        Environment.SetEnvironmentVariable(setting, value);
        // Setting the variable to null removes it, and the finally block does so even when run
        // throws, so one test's network mode or picked image cannot leak into the next.
        try { run(); } finally { Environment.SetEnvironmentVariable(setting, null); }
    }

    [Fact]
    public void SettingsSwitchMapAutoPlayAndOrientationThenClose()
    {
        ScenicTests.EnterArea();
        var map = new System.Collections.Generic.List<object>();
        // The delegate is held in a local so that the same instance reaches UnRegisterMsg in the
        // finally block. Every MapManager_OpenMap payload is appended to map.
        Action<object> onMap = map.Add;
        MsgCenter.RegisterMsg(this, "MapManager_OpenMap", onMap);
        try
        {
            Click(Main + "btSetting");
            string panel = "Canvas/Layer5/UIParaSetting/";
            Click(panel + "tgMap");
            // Switching the map off stores HideMap as 0 and sends exactly one OpenMap message,
            // carrying false.
            Assert.Equal(0, PlayerPrefs.GetInt("HideMap", 1));
            Assert.Equal(new object[] { false }, map);

            Click(panel + "tgAutoPlay");
            Assert.True((Singleton<ModuleMgr>.Instance.GetModule("GuideVoiceHandler") as GuideVoiceHandler).AutoPlayState);
            Assert.True(Find("Canvas/Layer1/UIMainPanel/Bottom/btVoice/On").activeSelf);

            Click(panel + "tgUsePortrait");
            // The orientation switch takes several frames. Afterwards the settings toggle must
            // read on and the main panel must still exist.
            StubEngine.Frames(10);
            Assert.Equal("Portrait", Singleton<ScreenOriginChanger>.Instance.curPath);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.True(Find(panel + "tgUsePortrait").GetComponent<Toggle>().isOn);
            Assert.NotNull(Find("Canvas/Layer1/UIMainPanel"));

            Click(panel + "btBack");
            Assert.Null(Find("Canvas/Layer5/UIParaSetting"));
            Assert.False(Mgr.panels.ContainsKey("UIParaSetting"));
        }
        finally { MsgCenter.UnRegisterMsg(this, "MapManager_OpenMap", onMap); }
    }

    [Fact]
    public void MoreMenuSharesSetsDownloadsAndCloses()
    {
        ScenicTests.EnterArea();
        string more = "Canvas/Layer3/UIMoreSettingPanel/";
        // The joystick is set to Up first so the share button can be seen to stop it.
        TLController.ControlState = JoystickSate.Up;
        Click(Main + "btMore");
        Click(more + "btShare");
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
        Assert.NotNull(Find("Canvas/Layer4/UIShareSelectPanel"));
        Assert.Null(Find("Canvas/Layer3/UIMoreSettingPanel"));

        Click(Main + "btMore");
        Click(more + "btSetting");
        Assert.NotNull(Find("Canvas/Layer5/UIParaSetting"));

        // Deleting the download list makes this the first add, so the success text appears instead
        // of the repeat warning.
        File.Delete(VideoDownloadHandler.downloadFilePath);
        Click(Main + "btMore");
        Click(more + "btDownload");
        Assert.Equal("已将该景区视频添加到下载列表!", Find(Dialog + "txtContent").GetComponent<Text>().text);

        Click(Main + "btMore");
        Click(more + "btClose");
        Assert.Null(Find("Canvas/Layer3/UIMoreSettingPanel"));
        Assert.False(Mgr.panels.ContainsKey("UIMoreSettingPanel"));
    }

    [Fact]
    public void EachShareButtonHandsTheShareToTheNativeAppAndCloses()
    {
        ScenicTests.EnterArea();
        foreach (string bt in new[] { "btWX", "btWXPYQ", "btQQ", "btWB" })
        {
            Click(Main + "btShare");
            Click("Canvas/Layer4/UIShareSelectPanel/" + bt);
            Assert.Null(Find("Canvas/Layer4/UIShareSelectPanel"));
        }
        string url = "https://oss.example/scenic-share/index.html#/?id=7";
        // The four buttons map in order to wxSSShare, wxSTShare, qqShare and wbShare. Each sends a
        // Share message whose para is the share page with area ID 7.
        Assert.Equal(new[] { "wxSSShare", "wxSTShare", "qqShare", "wbShare" }.Select(t => "{\"type1\":\"Share\",\"type2\":\"" + t + "\",\"para\":\"" + url + "\"}"),
            World.Native("returnAndroidNormal"));
    }

    /// <summary>
    /// Triggers a download through the message center and reads the dialog text before answering.
    /// It then clicks the given button (btOK when none is given) and steps a frame. Returning the
    /// text lets callers tell which of the possible messages appeared.
    /// </summary>
    static string Download(string answer = null)
    {
        MsgCenter.Call(null, "VideoDownloadHandler_Download", null);
        string text = Find(Dialog + "txtContent").GetComponent<Text>().text;
        Click(Dialog + (answer ?? "btOK"));
        StubEngine.Frame();
        return text;
    }

    [Fact]
    public void DownloadOnMobileDataAsksAndOnlyYesQueuesTheArea()
    {
        ScenicTests.EnterArea();
        string file = VideoDownloadHandler.downloadFilePath;
        File.Delete(file);
        With("STUB_NETWORK", "ReachableViaCarrierDataNetwork", () =>
        {
            // On carrier data the dialog asks first. Cancelling leaves no file, and confirming
            // writes the area ID followed by a comma, "7,".
            Assert.Equal("非Wifi下载需要花费较大流量,是否继续?", Download("Buttons/btCancel"));
            Assert.False(File.Exists(file));
            Download("Buttons/btConfirm");
            Assert.Equal("7,", File.ReadAllText(file));
        });
    }

    [Fact]
    public void DownloadOnWifiAppendsAtOnceAndRefusesARepeatOrNoNetwork()
    {
        ScenicTests.EnterArea();
        string file = VideoDownloadHandler.downloadFilePath;
        // The list holds comma-terminated IDs, so adding to "3,75," gives "3,75,7,". A second add
        // finds 7 already present and shows the repeat message.
        File.WriteAllText(file, "3,75,");
        Assert.Equal("已将该景区视频添加到下载列表!", Download());
        Assert.Equal("3,75,7,", File.ReadAllText(file));
        Assert.Equal("不要重复往下载列表添加该景区哦~", Download());

        File.Delete(file);
        // With no network the add is refused and no file is created.
        With("STUB_NETWORK", "NotReachable", () => Assert.Equal("没有联网,请重试!", Download()));
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void PhotoPicksSavesAScreenshotRepicksAndQuits()
    {
        ScenicTests.EnterArea();
        // The map object is the MapUI view's (another issue); hiding or showing the main UI also switches it.
        var gps = Singleton<ModuleMgr>.Instance.GetModule("GPSDataHandler") as GPSDataHandler;
        if (gps.MapObject == null) gps.MapObject = new GameObject("MapUI");
        string pic = Path.Combine(Path.GetTempPath(), "picked-" + Guid.NewGuid().ToString("N") + ".png");
        // A 3 by 2 PNG is written so that a picked width of 3 proves this file, not some default
        // texture, was loaded.
        File.WriteAllBytes(pic, new Texture2D(3, 2).EncodeToPNG());
        string take = "Canvas/Layer6/UITakePicture/", save = "Canvas/Layer6/UISavePicture/";

        UnityEngine.Object.FindObjectOfType<UIMainPanel>().testTakePic();
        StubEngine.Frame();
        // No picked image is set for this first click, so no save panel opens.
        Click(take + "SelectPic");
        Assert.Null(Find("Canvas/Layer6/UISavePicture"));
        With("STUB_PICKED_IMAGE", pic, () => Click(take + "SelectPic"));
        Assert.Equal(3, ImagePicker.instance.picked.width);
        StubEngine.Frame();

        Click(save + "SavePic");
        // The saved path is the text after the marker in the last matching log line. Splitting
        // into at most two parts keeps the rest of the line whole.
        string shot = StubEngine.Logs.Last(l => l.Contains("UI:保存截图:")).Split(new[] { "UI:保存截图:" }, 2, StringSplitOptions.None)[1];
        Assert.StartsWith(Application.persistentDataPath, shot);
        // The width in the PNG header must equal the screen width, so the saved file is a
        // full-screen capture.
        Assert.Equal(Screen.width, ReadWidth(shot));

        Texture2D first = ImagePicker.instance.picked;
        With("STUB_PICKED_IMAGE", pic, () => Click(save + "ReselectPic"));
        Assert.NotSame(first, ImagePicker.instance.picked);

        // Cancel asks for confirmation. btCancel keeps the save panel, while btConfirm closes both
        // panels, clears ImagePicker.instance and shows Layer1 again.
        Click(save + "Cancel");
        Click(Dialog + "Buttons/btCancel");
        Assert.NotNull(Find("Canvas/Layer6/UISavePicture"));
        Click(save + "Cancel");
        Click(Dialog + "Buttons/btConfirm");
        StubEngine.Frames(2);
        Assert.Null(Find("Canvas/Layer6/UITakePicture"));
        Assert.Null(Find("Canvas/Layer6/UISavePicture"));
        Assert.Null(ImagePicker.instance);
        Assert.True(Find("Canvas/Layer1").activeSelf);
        Assert.DoesNotContain(StubEngine.Errors, e => e.Contains("NullReference"));
        File.Delete(shot);
    }

    static int ReadWidth(string png)
    {
        byte[] b = File.ReadAllBytes(png);
        // A PNG begins with an 8-byte signature followed by the IHDR chunk's 4-byte length and
        // 4-byte type, so bytes 16 to 19 hold the width as a big-endian 32-bit integer. For
        // example, 00 00 04 38 gives 1080.
        return b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
    }

    [Fact]
    public void OnScreenLogCopiesErrorsAndUiLinesAndItsButtonTogglesIt()
    {
        World.Fresh();
        DevScenes.Add("LogRecord");
        StubEngine.Frame();
        var log = UnityEngine.Object.FindObjectOfType<LogRecord>();
        Msg.Log("UI:hello");
        Debug.Log("plain");
        Debug.LogWarning("warn");
        Debug.LogError("bad");
        // Only UI: lines and errors (prefixed [ERROR]:) are copied, each ending in a newline.
        // Plain logs and warnings are dropped.
        Assert.Equal("UI:hello\n[ERROR]:bad\n", log.txtLog.text);
        Click("LogRecord/btShow");
        Assert.False(log.txtLog.gameObject.activeSelf);
        Click("LogRecord/btShow");
        Assert.True(log.txtLog.gameObject.activeSelf);
    }

    [Fact]
    public void ConsentPageShowsTheAgreementsUntilAcceptedAndQuitAsksTheNativeApp()
    {
        World.FreshSample();
        DevScenes.Add("UserProtoPanel");
        var panel = UnityEngine.Object.FindObjectOfType<UserProtoPanel>();
        Assert.True(panel.transform.GetChild(0).gameObject.activeSelf);
        var texts = panel.GetComponent<UpdateUserProto>();
        // The agreement texts load over several frames, so the test waits for one to be non-empty
        // before comparing the other with the served file.
        Assert.True(StubEngine.RunUntil(() => texts.txtYSZC.text != "", 100));
        Assert.Equal(File.ReadAllText(Path.Combine(Host.SampleData(), "app/fwxy.txt")), texts.txtFWXY.text);

        Click("UserProtoPanel/Page/btService");
        Assert.True(panel.panels[1].activeSelf);
        Assert.False(panel.panels[0].activeSelf);
        Click("UserProtoPanel/Page/btBack");
        Assert.True(panel.panels[0].activeSelf);
        Assert.False(panel.BackButton.activeSelf);

        Click("UserProtoPanel/btQuitAppClick");
        Assert.Equal(new[] { "QuitApplication" }, World.Native("returnAndroidNormal"));
        Click("UserProtoPanel/btAcceptClick");
        Assert.Equal(1, PlayerPrefs.GetInt("UserAccept"));
        // This relies on Unity's bool conversion of objects, which is false once the panel has
        // been destroyed after acceptance.
        Assert.False(panel);

        DevScenes.Add("UserProtoPanel");
        // With UserAccept stored, a newly added panel starts with its first child hidden.
        Assert.False(UnityEngine.Object.FindObjectOfType<UserProtoPanel>().transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void RemoteConfigShowsItsObjectsOnTrueAndReadsTheShopUrl()
    {
        string data = World.FreshSample();
        DevScenes.Add("ConfigVisibleFromServer");
        var config = UnityEngine.Object.FindObjectOfType<ConfigVisibleFromServer>();
        // The served visibility value switches controlObj on. The shop URL comes from a separate
        // file fetched over the web.
        Assert.True(StubEngine.RunUntil(() => config.controlObj[0].activeSelf, 100));
        Assert.True(StubEngine.RunUntil(() => ConfigVisibleFromServer.shopURL == "https://h5.media.example/#/shop", 100));
        Assert.Contains("[Web] GET https://www.config.example:8011/sconfig/V1.21/ShopUrl.txt -> 200", StubEngine.Logs);

        // The second run serves visible false and deletes the shop URL file. The objects stay
        // hidden, and the static shopURL keeps its earlier value after the failed fetch.
        World.Serve(data, "sconfig/V1.21/ConfigVisibleData.txt", "{\"visible\":false}");
        File.Delete(Path.Combine(data, "sconfig/V1.21/ShopUrl.txt"));
        UnityEngine.Object.Destroy(config.gameObject);
        StubEngine.Frame();
        DevScenes.Add("ConfigVisibleFromServer");
        config = UnityEngine.Object.FindObjectOfType<ConfigVisibleFromServer>();
        StubEngine.Frames(20);
        Assert.Contains(StubEngine.Logs, l => l.Contains("{\"visible\":false}"));
        Assert.False(config.controlObj[0].activeSelf);
        Assert.Equal("https://h5.media.example/#/shop", ConfigVisibleFromServer.shopURL);
    }

    [Fact]
    public void RouteSceneHelpersHideTheCharacterAndTipAndChangeTheBackground()
    {
        ScenicTests.EnterArea();
        var ch = UnityEngine.Object.FindObjectOfType<SwitchCharVisible>();
        // true disables the character renderer and false enables it again, so the argument means
        // hide.
        ch.SwitchCharacterVisible(true);
        Assert.False(ch.charRen[0].enabled);
        ch.SwitchCharacterVisible(false);
        Assert.True(ch.charRen[0].enabled);
        var tip = UnityEngine.Object.FindObjectOfType<SwitchTipBarVisible>();
        tip.SwitchTipBar(true);
        Assert.False(tip.txtTip.enabled);

        var bg = UnityEngine.Object.FindObjectOfType<ChangeBGTex>();
        float interval = bg.interval;
        // Up to 1300 frames are allowed for the first swap, which picks a new interval. The new
        // texture must be one of bgTexs.
        Assert.True(StubEngine.RunUntil(() => bg.interval != interval, 1300));
        Assert.Contains(bg.GetComponent<Renderer>().material.mainTexture, bg.bgTexs);
        interval = bg.interval;
        float start = Time.time;
        Assert.InRange(interval, 20, 40);
        Assert.True(StubEngine.RunUntil(() => bg.interval != interval, 1300));
        // The next change must come no sooner than the interval and at most 0.1 seconds after it,
        // with the interval between 20 and 40 seconds.
        Assert.InRange(Time.time - start, interval, interval + 0.1f);
    }
}
