/*
 * Drives the scenic scene through stub engine, input and server helpers to check guide voice
 * playback, the voice package panel, the tour voice list, and payment for voice packages and
 * priced videos. Most tests start with Enter. It clears recorded web view loads, rewrites the
 * served extra data so road 101 carries one audio event at 2 s naming packages 202 then 201 with
 * key lake_gate, and stores the auto-play preference before entering area 7. ReachAudioEvent moves
 * the joystick until the guide voice log line appears. The small lookups find media players by URL
 * and read UI state by hierarchy path, while payment tests count order status polls and mark
 * orders paid to steer the outcome.
 */
using System.IO;
using System.Linq;
using Assets.Script;
using Example;
using Newtonsoft.Json.Linq;
using RenderHeads.Media.AVProVideo;
using RENVARIX.Core;
using RENVARIX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Guide voices, the tour voice list and paying for voices and videos (scene 1, sample area 7).</summary>
public class VoicePayTests
{
    /// <summary>
    /// Key under which the stub server serves area 7's extra data; Enter reads this file from the
    /// world directory, edits its tl_evts and serves it back.
    /// </summary>
    const string Extra = "scenic/resort/video/extra@resort_id=7";
    const string Panel = "Canvas/Layer5/UIGuideVoicePanel/";
    /// <summary>
    /// Path prefix of the pay prompt on Layer5; the priced-road test uses a Layer3 prompt instead.
    /// </summary>
    const string Pay = "Canvas/Layer5/UIEventItemPay/";

    /// <summary>Enters area 7 with an audio event (key lake_gate of packages 202 and 201) on road 101 at 2 s.</summary>
    static string Enter(bool autoPlay, System.Action<string> data = null)
    {
        // Cleared so the payment tests' wait on the last loaded URL sees only loads from this run.
        UniWebView.StubLoaded.Clear();
        return ScenicTests.EnterArea(before: dir =>
        {
            // Runs first so callers can serve extra files before the extra data is rewritten.
            data?.Invoke(dir);
            var extra = JArray.Parse(File.ReadAllText(Path.Combine(dir, Extra)));
            // Replaces any timeline events with one audio event at key time 2 with span 1.5,
            // listing package 202 before 201, both with key lake_gate, so the voice that plays
            // depends on which package is free or bought.
            extra[0]["tl_evts"] = JArray.Parse("[{\"process_type\":\"TimelineEventProcessorAudio\",\"key_time\":2,\"span_time\":1.5,\"forward_flag\":true,\"evt_name\":\"湖边入口\",\"ext_value\":[{\"id\":202,\"key\":\"lake_gate\"},{\"id\":201,\"key\":\"lake_gate\"}]}]");
            World.Serve(dir, Extra, extra.ToString());
            // AutoPlayState holds 1 for on and 0 for off, as the auto-play toggle test also
            // checks.
            PlayerPrefs.SetInt("AutoPlayState", autoPlay ? 1 : 0);
        });
    }

    /// <summary>Walks into the audio event's window.</summary>
    static void ReachAudioEvent()
    {
        // Pushes the joystick forward so playback reaches the event's key time; if the log line
        // does not appear within 200 steps the Assert fails.
        Object.FindObjectOfType<ETCJoystick>().StubMove(new Vector2(0, 1));
        Assert.True(StubEngine.RunUntil(() => StubEngine.Logs.Any(l => l.Contains("UI:显示导游语音")), 200));
        // Extra frames let the voice player open and start before callers inspect it.
        StubEngine.Frames(30);
    }

    /// <summary>
    /// LastOrDefault picks the newest player when a URL was opened more than once, and gives null
    /// when none matches.
    /// </summary>
    static MediaPlayer Player(string url) =>
        Object.FindObjectsOfType<MediaPlayer>().LastOrDefault(p => p.m_VideoPath == url);
    /// <summary>
    /// Builds the stub media URL for a package and key, matching the urls the voices data serves.
    /// </summary>
    static string Voice(int package, string key) => "https://media.example/voice/" + package + "/" + key + ".mp3";
    /// <summary>
    /// False for a missing object as well as an inactive one.
    /// </summary>
    static bool Shown(string path) => StubInput.Find(path)?.activeInHierarchy == true;
    static string Text(string path) => StubInput.Find(path).GetComponent<Text>().text;

    static void OpenGuidePanel()
    {
        Assert.True(StubInput.Click("Canvas/Layer1/UIMainPanel/Bottom/btVoice"));
        StubEngine.Frames(10);
    }

    /// <summary>
    /// Unbought, auto-play picks free package 201; bought, it picks 202 because 202 is listed
    /// first; with auto-play off, package 0 marks the case where no voice player may open.
    /// </summary>
    [Theory]
    [InlineData(false, true, 201)]
    [InlineData(true, true, 202)]
    [InlineData(false, false, 0)]
    public void AnAudioEventAutoPlaysTheFirstFreeOrBoughtVoiceWhileTheMusicPauses(bool bought, bool autoPlay, int package)
    {
        Enter(autoPlay);
        // Marked before the event is reached so the ownership check already sees it.
        if (bought) Host.Server.MarkPaid("202");
        var guide = (RENVARIX.Module.Business.GuideVoiceHandler)Singleton<RENVARIX.Module.ModuleMgr>.Instance.GetModule("GuideVoiceHandler");
        var changed = new System.Collections.Generic.List<string>();
        // Records every change of current voice; exactly one is expected.
        guide.OnCurrentVoiceChanged += v => changed.Add(v.url);
        ReachAudioEvent();
        MediaPlayer bgm = Player("https://media.example/bgm/7.mp3");
        if (package == 0)
        {
            Assert.DoesNotContain(Object.FindObjectsOfType<MediaPlayer>(), p => p.m_VideoPath != null && p.m_VideoPath.Contains("/voice/"));
            Assert.True(bgm.Control.IsPlaying());
            return;
        }
        MediaPlayer voice = Player(Voice(package, "lake_gate"));
        Assert.Equal(voice.m_VideoPath, guide.CurrentVoice.url);
        Assert.Equal(new[] { voice.m_VideoPath }, changed);
        // The other package's voice must never have been opened, so the choice is made before any
        // player starts.
        Assert.DoesNotContain(StubEngine.Logs, l => l.Contains("open " + Voice(bought ? 201 : 202, "lake_gate")));
        Assert.True(voice.Control.IsPlaying());
        Assert.False(bgm.Control.IsPlaying());
        // Seeking near the end and running frames lets the voice finish, after which the
        // background music must resume.
        voice.Control.Seek(19900);
        StubEngine.Frames(30);
        Assert.True(voice.Control.IsFinished());
        Assert.True(bgm.Control.IsPlaying());
        // ReplayVoice pauses the music again and a second finish resumes it, so the pause and
        // resume pair holds across replays.
        SoundManager.ReplayVoice();
        Assert.False(bgm.Control.IsPlaying());
        voice.Control.Seek(19900);
        StubEngine.Frames(30);
        Assert.True(bgm.Control.IsPlaying());
    }

    [Fact]
    public void TheTourHandlerRegisteredAgainHearsTheEndOfAVoiceOnce()
    {
        Enter(false);
        var mgr = Singleton<RENVARIX.Module.ModuleMgr>.Instance;
        // Releasing and recreating the module registers its handlers again; a count of one shows
        // the end of the voice is heard only once.
        mgr.ReleaseModule("TourVoiceHandler");
        mgr.CreateModule("TourVoiceHandler");
        int finished = 0;
        GlobalEvent.AddListener("OnVoiceFinished", () => finished++);
        SoundManager.PlayVoice(Voice(201, "lake_gate"));
        StubEngine.Frames(3);
        Player(Voice(201, "lake_gate")).Control.Seek(19900);
        StubEngine.Frames(30);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TheVoicePanelListsPackagesAndStopsAndPlaysPausesAndResumes()
    {
        Enter(false);
        OpenGuidePanel();
        GameObject[] rows = Object.FindObjectsOfType<ItemGuideVoicePackage>().Select(r => r.gameObject).ToArray();
        // Joins each row's visible texts, leaving out the point name, so the price appears only in
        // the priced package's row.
        Assert.Equal(new[] { "1、名家讲解2个景点￥9.90", "2、湖光导览2个景点" }, rows.Select(r =>
            string.Concat(r.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy && t.name != "txtPointName").Select(t => t.text))));
        GameObject[] stops = Object.FindObjectsOfType<ItemGuideVoicePoint>().Select(r => r.gameObject).ToArray();
        Assert.Equal(new[] { "湖边入口", "石桥" }, stops.Select(s => s.GetComponentInChildren<Text>().text));

        // Clicking the second stop's name plays package 201's stone_bridge voice and turns that
        // package's play toggle on.
        Assert.True(StubInput.Click(stops[1].transform.Find("tgName").gameObject));
        MediaPlayer voice = Player(Voice(201, "stone_bridge"));
        StubEngine.Frames(30);
        Assert.True(voice.Control.IsPlaying());
        GameObject tgPlay = rows[1].transform.Find("tgPlay").gameObject;
        Assert.True(tgPlay.GetComponent<Toggle>().isOn);
        StubInput.Click(tgPlay);
        // Position at pause; after resuming, the position must be within 200 ms of it, so resume
        // continues rather than restarts.
        float at = voice.Control.GetCurrentTimeMs();
        StubEngine.Frames(30);
        Assert.False(voice.Control.IsPlaying());
        StubInput.Click(tgPlay);
        StubEngine.Frames(3);
        Assert.True(voice.Control.IsPlaying());
        Assert.InRange(voice.Control.GetCurrentTimeMs(), at, at + 200);

        Assert.True(StubInput.Click(stops[0].transform.Find("tgName").gameObject));
        // stone_bridge must have been opened exactly once, so the pause and resume reused its
        // player.
        Assert.Single(StubEngine.Logs, l => l.Contains("open " + Voice(201, "stone_bridge")));
        StubEngine.Frames(3);
        Assert.True(Player(Voice(201, "lake_gate")).Control.IsPlaying());
    }

    [Fact]
    public void TheVoicePanelOpensWithoutAPackageListAndWithACurrentPackageOutsideIt()
    {
        Enter(false);
        var guide = (RENVARIX.Module.Business.GuideVoiceHandler)Singleton<RENVARIX.Module.ModuleMgr>.Instance.GetModule("GuideVoiceHandler");
        // Kept so the list can be restored after the null case.
        var list = guide.currentPackageList;
        guide.currentPackageList = null;
        OpenGuidePanel();
        Assert.Empty(Object.FindObjectsOfType<ItemGuideVoicePackage>());
        guide.currentPackageList = list;
        OpenGuidePanel();
        Assert.Equal(2, Object.FindObjectsOfType<ItemGuideVoicePackage>().Length);
        // A JSON round trip gives equal but distinct instances, so the current package is no
        // longer one of the list's own objects; the panel must still show two packages and two
        // stops without errors.
        guide.currentPackageList = JArray.FromObject(list).ToObject<System.Collections.Generic.List<RENVARIX.Data.VoicePackageInfo>>();
        OpenGuidePanel();
        Assert.Equal(2, Object.FindObjectsOfType<ItemGuideVoicePackage>().Length);
        Assert.Equal(2, Object.FindObjectsOfType<ItemGuideVoicePoint>().Length);
        Assert.Empty(StubEngine.Errors);
    }

    /// <summary>Opens the tour voice list through the voice pay prompt's switch button.</summary>
    static void OpenTourList()
    {
        OpenGuidePanel();
        // Clicking the package's play toggle raises the pay prompt, whose switch button leads to
        // the tour voice list.
        StubInput.Click(Object.FindObjectOfType<ItemGuideVoicePackage>().transform.Find("tgPlay").gameObject);
        Assert.True(StubInput.Click(Pay + "btSwitch"));
        StubEngine.Frames(10);
    }

    [Fact]
    public void TheAutoPlayToggleStoresTheSettingAndShowsOnTheVoiceButton()
    {
        Enter(false);
        OpenTourList();
        // The On child of the main voice button follows the auto-play setting; Enter(false) leaves
        // it hidden.
        GameObject on = StubInput.Find("Canvas/Layer1/UIMainPanel/Bottom/btVoice/On");
        Assert.False(on.activeSelf);
        StubInput.Click("Canvas/Layer5/UIVoiceListPanel/tgAutoPlay");
        Assert.Equal(1, PlayerPrefs.GetInt("AutoPlayState"));
        Assert.True(on.activeSelf);
        StubInput.Click("Canvas/Layer5/UIVoiceListPanel/tgAutoPlay");
        Assert.Equal(0, PlayerPrefs.GetInt("AutoPlayState"));
        Assert.False(on.activeSelf);
    }

    /// <summary>
    /// Counts order status requests for a goods id; the trailing &amp; keeps an id such as 20 from
    /// matching 202.
    /// </summary>
    static int Polls(string id) => Host.Server.Requests.Count(r => r.StartsWith("GET /order/goods?id=" + id + "&"));

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PayingForAVoicePackageWaitsForTheOrderStatus(bool paid)
    {
        Enter(false);
        OpenGuidePanel();
        var hidden = new System.Collections.Generic.List<object>();
        // Collects AllPanel_HidePriceInfo messages, expected once and only on success.
        MsgCenter.RegisterMsg(hidden, "AllPanel_HidePriceInfo", hidden.Add);
        ItemGuideVoicePackage row = Object.FindObjectOfType<ItemGuideVoicePackage>();
        StubInput.Click(row.transform.Find("tgPlay").gameObject);
        Assert.Equal("￥9.90", Text(Pay + "txtPrice"));
        if (paid) Host.Server.MarkPaid("202");
        // Baseline taken before paying, since earlier activity may already have polled.
        int before = Polls("202");
        Assert.True(StubInput.Click(Pay + "btPay"));
        // Paying loads the payment page for order 7202 in the web view; RunUntil waits up to 60
        // steps.
        Assert.True(StubEngine.RunUntil(() => UniWebView.StubLoaded.LastOrDefault() == "https://pay.example/wap?order_no=7202", 60));
        Assert.True(Shown("Canvas/Layer5/UIPayResult/Waiting"));
        string result = paid ? "Success" : "Failed";
        // The result leaves Waiting for Success or Failed according to the server's paid flag;
        // unpaid, it fails after four polls.
        Assert.True(StubEngine.RunUntil(() => Shown("Canvas/Layer5/UIPayResult/" + result), 400));
        StubEngine.Frames(60);
        // Paid: one poll, then the row asks again.
        Assert.Equal(paid ? 2 : 4, Polls("202") - before);
        Assert.Equal(!paid, row.txtPrice.gameObject.activeSelf);
        Assert.Equal(paid ? 1 : 0, hidden.Count);
        // A TaskBuyVoice member task with resource id 7202 is posted, and one native toast is
        // shown, only when paid.
        Assert.Equal(paid, Host.Server.Requests.Any(r => r.StartsWith("POST /user/member/task") && r.Contains("\"TaskBuyVoice\"") && r.Contains("\"resource_id\":7202")));
        Assert.Equal(paid ? 1 : 0, World.Native("NativeToast").Length);
        // Unregistered so later tests do not add to this list.
        MsgCenter.UnRegisterMsg(hidden, "AllPanel_HidePriceInfo", hidden.Add);
        if (!paid) return;
        StubInput.Click("Canvas/Layer5/UIPayResult/btClose");
        // Once bought, clicking the play toggle plays package 202's lake_gate voice.
        StubInput.Click(row.transform.Find("tgPlay").gameObject);
        StubEngine.Frames(30);
        Assert.True(Player(Voice(202, "lake_gate")).Control.IsPlaying());
    }

    [Fact]
    public void APaymentAfterOneThatSucceededGetsItsFourPolls()
    {
        Enter(false);
        int before = Polls("202");
        // Starts a voice payment directly through the message center; waiting for two polls shows
        // polling began before the order is marked paid.
        MsgCenter.Call(this, "PayHandler_PayVoice", new RENVARIX.Data.VoicePackageInfo { id = 202 });
        Assert.True(StubEngine.RunUntil(() => Polls("202") == before + 2, 200));
        Host.Server.MarkPaid("202");
        Assert.True(StubEngine.RunUntil(() => Shown("Canvas/Layer5/UIPayResult/Success"), 100));
        // A payment started right after a success must still run its full four polls before
        // failing.
        MsgCenter.Call(this, "PayHandler_PayVoice", new RENVARIX.Data.VoicePackageInfo { id = 100 });
        Assert.True(StubEngine.RunUntil(() => Shown("Canvas/Layer5/UIPayResult/Failed"), 400));
        Assert.Equal(4, Polls("100"));
    }

    [Fact]
    public void AutoPlayPlaysTheGuidesPickAndAnEventWithoutAVoiceLeavesItPlaying()
    {
        ScenicTests.EnterArea(before: dir =>
        {
            // Serves three packages, 202 priced and 201 and 203 free, each with a lake_gate voice.
            World.Serve(dir, "scenic/resort/voices@resort_id=7", "[" + string.Join(",", new[] { (202, 9.9), (201, 0.0), (203, 0.0) }.Select(p =>
                "{\"id\":" + p.Item1 + ",\"price\":" + p.Item2 + ",\"amount\":1,\"comms\":[{\"name\":\"lake_gate\",\"url\":\"" + Voice(p.Item1, "lake_gate") + "\"}]}")) + "]");
            var extra = JArray.Parse(File.ReadAllText(Path.Combine(dir, Extra)));
            // Two events: the first lists 203 before 201, and the second, at 5.5 s, names package
            // 201 with key none, for which no voice is served.
            extra[0]["tl_evts"] = JArray.Parse("[{'process_type':'TimelineEventProcessorAudio','key_time':2,'span_time':1.5,'forward_flag':true,'evt_name':'a','ext_value':[{'id':203,'key':'lake_gate'},{'id':201,'key':'lake_gate'}]}," +
                "{'process_type':'TimelineEventProcessorAudio','key_time':5.5,'span_time':1,'forward_flag':true,'evt_name':'b','ext_value':[{'id':201,'key':'none'}]}]");
            World.Serve(dir, Extra, extra.ToString());
            PlayerPrefs.SetInt("AutoPlayState", 1);
        });
        ReachAudioEvent();
        MediaPlayer voice = Player(Voice(201, "lake_gate"));
        // Waits for the second event's log line; the voice from the first event must still be
        // playing afterward, and 203's voice must never have been opened.
        Assert.True(StubEngine.RunUntil(() => StubEngine.Logs.Count(l => l.Contains("UI:显示导游语音")) == 2, 200));
        StubEngine.Frames(30);
        Assert.True(voice.Control.IsPlaying());
        Assert.DoesNotContain(StubEngine.Logs, l => l.Contains("open " + Voice(203, "lake_gate")));
    }

    [Fact]
    public void APricedRoadAsksToPayAndPlaysOnceBought()
    {
        Enter(false, dir =>
        {
            // Adds road 103 with a timeline bundle copied from road 101's, with the road name
            // replaced.
            var videos = JArray.Parse(File.ReadAllText(Path.Combine(dir, "scenic/resort/videos@resort_id=7")));
            videos.Add(JObject.Parse("{\"video_id\":103,\"video_url\":\"https://media.example/v/103.mp4\",\"bgm_url\":\"https://media.example/bgm/7.mp3\",\"timeline_url\":\"https://media.example/tl/road103.bundle\"}"));
            World.Serve(dir, "scenic/resort/videos@resort_id=7", videos.ToString());
            World.Serve(dir, "tl/road103.bundle", File.ReadAllText(Path.Combine(dir, "tl/road101.bundle")).Replace("road101", "road103"));
        });
        string pay = "Canvas/Layer3/UIEventItemPay/";
        StubEngine.Frames(80);
        // Selecting the priced road shows the Layer3 pay prompt and leaves the current video at
        // 101.
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", 103L);
        Assert.True(StubEngine.RunUntil(() => Shown(pay + "txtItemTip"), 60));
        Assert.Equal(new[] { "本视频是付费项目,请购买体验", "观景台", "￥6.00" }, new[] { "txtPanelTitle", "txtItemTip", "txtPrice" }.Select(t => Text(pay + t)));
        Assert.Equal(101, TLController.currentVideoID);

        // Marked paid before clicking pay so the order status poll reports success.
        Host.Server.MarkPaid("103");
        Assert.True(StubInput.Click(pay + "btPay"));
        Assert.True(StubEngine.RunUntil(() => Shown("Canvas/Layer5/UIPayResult/Success"), 200));
        StubEngine.Frames(80);
        // A TaskBuyVideoPanoramic member task with resource id 7103 is posted after the purchase.
        Assert.Contains(Host.Server.Requests, r => r.StartsWith("POST /user/member/task") && r.Contains("\"TaskBuyVideoPanoramic\"") && r.Contains("\"resource_id\":7103"));
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", 103L);
        // Selecting the road again now switches to video 103 and finishes loading.
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 103 && !UILoadingPanel.isLoading, 300));
    }

    [Fact]
    public void TheTourListPlaysPausesAndResumesFreeVoicesAndOffersToBuyOthers()
    {
        Enter(false);
        ReachAudioEvent();
        OpenTourList();
        ItemTourVoice[] rows = Object.FindObjectsOfType<ItemTourVoice>();
        Assert.Equal(new[] { "名家讲解 9.90", "湖光导览 免费" }, rows.Select(r => r.txtTitle.text + " " + r.txtPrice.text));

        Assert.True(StubInput.Click(rows[1].gameObject));
        MediaPlayer voice = Player(Voice(201, "lake_gate"));
        StubEngine.Frames(30);
        Assert.True(voice.Control.IsPlaying());
        // txtPlayState shows TXTPlay while playing and TXTPause once paused.
        Assert.Equal(ItemTourVoice.TXTPlay, rows[1].txtPlayState.text);
        StubInput.Click(rows[1].gameObject);
        Assert.False(voice.Control.IsPlaying());
        Assert.Equal(ItemTourVoice.TXTPause, rows[1].txtPlayState.text);
        StubInput.Click(rows[1].gameObject);
        StubEngine.Frames(3);
        Assert.True(voice.Control.IsPlaying());

        // Clicking the priced row hides the tour list and opens the pay prompt titled with that
        // package.
        StubInput.Click(rows[0].gameObject);
        Assert.False(Shown("Canvas/Layer5/UIVoiceListPanel"));
        Assert.Equal("名家讲解", Text(Pay + "txtItemTitle"));
    }
}
