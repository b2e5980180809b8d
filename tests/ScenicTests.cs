/*
 * Drives the app end to end from the native start message. Each test builds a fresh world over
 * served area data, feeds Enter through Host.Start, then steps the engine frame by frame. It then
 * asserts on the video controller, the loading flag, logs, server requests and messages sent to
 * the native side. EnterArea is the shared setup that these tests and SettingsTests reuse.
 * TLController and the main panel are only looked up after its wait has succeeded.
 */
using System.IO;
using System.Linq;
using Assets.Script;
using Assets.Script.VideoPlayer;
using Example;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using Xunit;

/// <summary>Entering a scenic area from the native app's start message (scene 1).</summary>
public class ScenicTests
{
    /// <summary>
    /// The para field is a JSON string nested inside the outer JSON, hence the double escaping. It
    /// carries ScenicID 7, which the served paths (resort_id=7) and the download list entry "7,"
    /// match.
    /// </summary>
    public const string Enter = "{\"type1\":\"EnterScenic\",\"type2\":\"GoScenicBeginVideo\",\"para\":\"{\\\"ScenicID\\\":7,\\\"Token\\\":\\\"t1\\\"}\"}";

    /// <summary>A fresh world over the sample area's data, entered until the start video is open;
    /// before runs first with the data folder (to serve other files or store settings).</summary>
    public static string EnterArea(bool firstRun = false, System.Action<string> before = null)
    {
        string dir = World.FreshSample();
        // Storing isFirstTime as 1 skips the first-run guide. With firstRun true the key is left
        // untouched, and the guide panel appears.
        if (!firstRun) PlayerPrefs.SetInt("isFirstTime", 1);
        // before runs after the data folder exists but before Host.Start, so any file it serves or
        // deletes, or setting it stores, is already in place for the first request.
        before?.Invoke(dir);
        Host.Start(Enter);
        // Waits up to 300 frames for all four signs of a finished entry: music on, loading gone, a
        // TLController present and a nonzero video ID. A timeout fails the assertion instead of
        // returning early.
        Assert.True(StubEngine.RunUntil(() => SoundManager.IsBgmOn && !UILoadingPanel.isLoading && Object.FindObjectOfType<TLController>() != null && TLController.currentVideoID != 0, 300));
        return dir;
    }

    /// <summary>
    /// Looks the controller up on every access, so it throws if no TLController exists yet. The
    /// first test's loop checks for that before using it.
    /// </summary>
    static IVideoPlayer Player => Object.FindObjectOfType<TLController>().videoPlayer;

    [Fact]
    public void EnteringPlaysTheStartRoadWithItsTimelineAndMusic()
    {
        World.FreshSample();
        PlayerPrefs.SetInt("isFirstTime", 1);
        Host.Start(Enter);
        // last starts at -1 so the first readable time is only recorded, not compared. advanced
        // turns true once a later frame shows CurTime above the previous one.
        float last = -1;
        bool advanced = false;
        for (int i = 0; i < 200; i++)
        {
            StubEngine.Frame();
            var tlc = Object.FindObjectOfType<TLController>();
            // Frames before the controller, its player and a known duration exist are skipped, so
            // loading frames never count as playback.
            if (tlc == null || tlc.videoPlayer == null || Player.DurationTime == 0) continue;
            if (last >= 0 && Player.CurTime > last) advanced = true;
            last = Player.CurTime;
        }
        double directorTime = Object.FindObjectOfType<PlayableDirector>().time;
        Assert.Equal(101, TLController.currentVideoID);
        Assert.True(advanced);
        // The director time must be at least 0.15 and no further than the last video time, so the
        // timeline follows the video rather than running ahead of it.
        Assert.InRange(directorTime, 0.15, last);
        Assert.False(UILoadingPanel.isLoading);
        Assert.Contains(StubEngine.Logs, l => l.Contains("open https://media.example/bgm/7.mp3"));
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void EmptyVideoListOffersARetry()
    {
        string dir = World.Fresh();
        // An empty body for the video list makes entry stop at a confirm dialog instead of
        // creating a TLController.
        World.Serve(dir, "scenic/resort/videos@resort_id=7", "");
        PlayerPrefs.SetInt("isFirstTime", 1);
        Host.Start(Enter);
        StubEngine.Frames(5);
        Assert.NotNull(GameObject.Find("ConfirmDialog(Clone)"));
        Assert.Null(Object.FindObjectOfType<TLController>());
        // The sample data is served again before the click, so the retry that follows finds a real
        // list and reaches video 101.
        World.ServeSample(dir);
        Assert.True(StubInput.Click("ConfirmDialog(Clone)/Dialog/Buttons/btCancel"));
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 101, 300));
    }

    [Fact]
    public void AnEmptyExtraInfoLeavesAnEmptyListWithoutAnError()
    {
        string dir = World.FreshSample();
        World.Serve(dir, "scenic/resort/video/extra@resort_id=7", "");
        PlayerPrefs.SetInt("isFirstTime", 1);
        Host.Start(Enter);
        StubEngine.Frames(30);
        Assert.Empty(Singleton<DataProxy>.Instance.VideoExtraInfo);
        Assert.DoesNotContain(StubEngine.Errors, e => e.Contains("NativeMsgProcessor"));
    }

    [Fact]
    public void ANegativeIdEntersTheRoadFromItsEndPlayingBack()
    {
        EnterArea();
        StubEngine.Frames(80);
        // A negative ID, -102, asks for road 102 entered from its end. The expected player time of
        // 18.5 to 18.99 is far from zero, which shows playback starts from the end.
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", -102L);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        Assert.InRange(Player.CurTime, 18.5f, 18.99f);
    }

    [Fact]
    public void TheGuideShowsItsPagesOnFirstRunAndCloses()
    {
        EnterArea(firstRun: true);
        var panel = Object.FindObjectOfType<RENVARIX.UI.Panel.UIGuidePanel>();
        Assert.NotNull(panel);
        // Each tap advances one page, so pages 2 and 3 become active in turn. A third tap closes
        // the guide, and the panel is gone by the next frame.
        for (int page = 2; page <= 3; page++)
        {
            StubEngine.Tap(10, 10);
            Assert.True(panel.transform.Find("Page" + page).gameObject.activeSelf);
        }
        StubEngine.Tap(10, 10);
        StubEngine.Frame();
        Assert.Null(Object.FindObjectOfType<RENVARIX.UI.Panel.UIGuidePanel>());
    }

    [Fact]
    public void SpeedAndMusicTogglesReachThePlayerAndTheBgm()
    {
        EnterArea();
        string top = "Canvas/Layer1/UIMainPanel/Top/";
        StubInput.Click(top + "tgSpeed2X");
        Assert.Equal(2, Singleton<DataProxy>.Instance.PlaySpeed);
        // The 2x toggle is checked in DataProxy and on the media player's playback rate, so the
        // speed must reach the player and not only the stored setting.
        Assert.Equal(2f, Object.FindObjectOfType<RenderHeads.Media.AVProVideo.MediaPlayer>().m_PlaybackRate);
        StubInput.Click(top + "tgSpeed2X");
        Assert.Equal(1, Singleton<DataProxy>.Instance.PlaySpeed);

        StubInput.Click(top + "tgBGM");
        Assert.False(SoundManager.IsBgmOn);
        // GetInt defaults to 1 here, so this only passes if the off state was actually written as
        // 0.
        Assert.Equal(0, PlayerPrefs.GetInt("IsBgmOn", 1));
        StubInput.Click(top + "tgBGM");
        Assert.True(SoundManager.IsBgmOn);
    }

    [Fact]
    public void BackReportsTheWatchTaskThenReturnsToTheNativeApp()
    {
        EnterArea();
        // While loading is true, Escape must be ignored, so no returnAndroidNormal message is
        // sent.
        UILoadingPanel.isLoading = true;
        StubEngine.Key(KeyCode.Escape);
        Assert.Empty(World.Native("returnAndroidNormal"));
        UILoadingPanel.isLoading = false;
        StubEngine.Key(KeyCode.Escape);
        StubEngine.Frames(3);
        // Back posts the watch task for resource 101, shows the native toast and then returns to
        // the native app with an empty payload.
        Assert.Contains(Host.Server.Requests, r => r.StartsWith("POST /user/member/task") && r.Contains("\"resource_id\":101"));
        Assert.Equal(new[] { "看全景视频取得5经验" }, World.Native("NativeToast"));
        Assert.Equal(new[] { "" }, World.Native("returnAndroidNormal"));

        StubInput.Click("Canvas/Layer1/UIMainPanel/Top/btReturnHomePage");
        StubEngine.Frames(3);
        // The home button replaces the stored native message with type1 ShortVideo and type2 Home.
        Assert.Equal("Home", Switcher.msgObjectFromNative.type2);
        Assert.Equal("ShortVideo", Switcher.msgObjectFromNative.type1);
    }

    [Theory]
    [InlineData("")]
    [InlineData(null)]
    public void BackLeavesWhenTheWatchTaskAnswersNothingOrFails(string answer)
    {
        // An empty answer is served as an empty body, while a null answer deletes the task file so
        // the request fails. In both cases back must skip the toast and still return to the native
        // app.
        EnterArea(before: dir => { if (answer == null) File.Delete(Path.Combine(dir, "user/member/task")); else World.Serve(dir, "user/member/task", answer); });
        StubEngine.Key(KeyCode.Escape);
        StubEngine.Frames(3);
        Assert.Empty(World.Native("NativeToast"));
        Assert.Equal(new[] { "" }, World.Native("returnAndroidNormal"));
    }
}
