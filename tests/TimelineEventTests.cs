/*
 * Enters scenic area 7 through ScenicTests.EnterArea, sometimes replacing served files first, then
 * moves along the road with stick steps. It checks what the timeline events do as the play time
 * passes through them. Walk holds the stick until a condition holds, and WalkToLabel also releases
 * it and waits for the label to settle. RoadTime reads the current time of the TLController's
 * player. Assertions look at labels in Layer3, voice titles in the main panel, road buttons in
 * Layer1, background music and server requests. Some tests edit the sample extra file with
 * Json.NET before entering, to shape the events.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Script;
using Example;
using Newtonsoft.Json.Linq;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Timeline events along a road (sample tl_evts of area 7): voice titles, labels, players, branch buttons.</summary>
public class TimelineEventTests
{
    /// <summary>Enters area 7 over the sample data, with some files replaced first (path, body).</summary>
    static void Enter(params string[] files) =>
        ScenicTests.EnterArea(before: dir => { for (int i = 0; i < files.Length; i += 2) World.Serve(dir, files[i], files[i + 1]); });

    /// <summary>
    /// Reads the road player's current time so tests can check where an event ended.
    /// </summary>
    static float RoadTime => UnityEngine.Object.FindObjectOfType<TLController>().videoPlayer.CurTime;
    static GameObject Ui(string path) => StubInput.Find("Canvas/" + path);
    /// <summary>
    /// Throws if the path finds no object or no Text, which fails the test at that point.
    /// </summary>
    static string Text(string path) => Ui(path).GetComponent<Text>().text;

    /// <summary>Holds the stick up until the condition holds.</summary>
    static void Walk(Func<bool> until)
    {
        // The stick is pushed straight up to move forward. Walk never releases it, so it stays
        // held after Walk returns.
        Host.Step("stick:0,1");
        // After 900 frames without the condition holding, the assertion fails.
        Assert.True(StubEngine.RunUntil(until, 900));
    }

    /// <summary>Walks until the label is open, then lets the stick go (the label stays or comes back at the next check).</summary>
    static void WalkToLabel(string label)
    {
        Walk(() => Ui("Layer3/" + label) != null);
        Host.Step("release");
        // Thirteen frames pass after release, and then a wait of up to 30 frames confirms the
        // label is open.
        StubEngine.Frames(13);
        Assert.True(StubEngine.RunUntil(() => Ui("Layer3/" + label) != null, 30));
    }

    [Fact]
    public void AnAudioEventShowsItsTitleHandsItsVoiceOverAndHidesOnLeaving()
    {
        Enter("scenic/resort/voices@resort_id=7",
            "[{\"id\":201,\"price\":0,\"comms\":[{\"name\":\"lake_gate\",\"url\":\"https://media.example/voice/lake.mp3\"}]}]");
        // Set before walking, so entering the event hands over the voice without a click.
        PlayerPrefs.SetInt("AutoPlayState", 1);
        var tip = Ui("Layer1/UIMainPanel/VoiceTip").GetComponent<CanvasGroup>();
        // The voices file is replaced, so the URL opened below comes from it.
        Walk(() => Text("Layer1/UIMainPanel/VoiceTip/txtVoiceTitle") == "湖边导览");
        Assert.True(StubEngine.RunUntil(() => tip.alpha == 1, 30));
        Assert.True(StubEngine.RunUntil(() => StubEngine.Logs.Exists(l => l.Contains("open https://media.example/voice/lake.mp3")), 30));
        // The tip fades out when the event is left, which happens between 3.5 and 4.5 seconds of
        // road time.
        Assert.True(StubEngine.RunUntil(() => tip.alpha == 0, 200));
        Assert.InRange(RoadTime, 3.5f, 4.5f);
    }

    [Fact]
    public void TheKnowledgeLabelPlaysItsClipFullSizeAndClosesWithItAtTheEnd()
    {
        Enter();
        WalkToLabel("UILableKnowledgeVideo");
        Assert.Equal("湖的由来", Text("Layer3/UILableKnowledgeVideo/txtTitle"));
        Assert.True(StubInput.Click("Canvas/Layer3/UILableKnowledgeVideo/btPlay"));
        // Opening the full-size player turns background music off, and closing it at the clip's
        // end turns it back on.
        StubEngine.Frames(3);
        Assert.NotNull(Ui("Layer3/UIMaxKnowledgePlayer"));
        Assert.False(SoundManager.IsBgmOn);
        // txtTotalTime shows the clip length as minutes and seconds.
        Assert.Equal("00:20", Text("Layer3/UIMaxKnowledgePlayer/videoPanel/txtTotalTime"));
        Assert.Contains("KnowledgeVideoPlayer(Clone): open https://media.example/v/k1.mp4 (auto start)", string.Join("\n", StubEngine.Logs));
        // Up to 700 frames let the clip run to its end. The label closes one frame after the
        // player.
        Assert.True(StubEngine.RunUntil(() => Ui("Layer3/UIMaxKnowledgePlayer") == null, 700));
        StubEngine.Frame();
        Assert.Null(Ui("Layer3/UILableKnowledgeVideo"));
        Assert.True(SoundManager.IsBgmOn);
    }

    [Fact]
    public void SwitchingToPortraitWithALabelOpenReopensEachPanelWithItsData()
    {
        Enter();
        WalkToLabel("UILableKnowledgeVideo");
        StubEngine.Tap(900, 500);
        Assert.True(StubInput.Click("Canvas/Layer1/UIMainPanel/Top/btSetting"));
        bool? raised = null;
        // The handler receives the new orientation: false on switching to portrait, true on
        // switching to landscape.
        Singleton<ScreenOriginChanger>.Instance.OnScreenChangeToLandscape += v => raised = v;
        Singleton<ScreenOriginChanger>.Instance.IsLandscape = false;
        Assert.True(StubEngine.RunUntil(() => raised == false, 10));
        // After the rebuild the label shows the same title, and the main panel and the settings
        // panel are open again.
        Assert.Equal("湖的由来", Text("Layer3/UILableKnowledgeVideo/txtTitle"));
        Assert.NotNull(Ui("Layer1/UIMainPanel"));
        Assert.NotNull(Ui("Layer5/UIParaSetting"));
        Singleton<ScreenOriginChanger>.Instance.IsLandscape = true;
        Assert.True(StubEngine.RunUntil(() => raised == true, 10));
        Assert.Equal("湖的由来", Text("Layer3/UILableKnowledgeVideo/txtTitle"));
    }

    [Fact]
    public void ThePositionLabelOpensTheSmallPlayerThatSwipesMaximisesAndComesBack()
    {
        Enter();
        WalkToLabel("UILablePositionVideo");
        StubInput.Click("Canvas/Layer3/UILablePositionVideo/btPlay");
        string min = "Layer3/UIMinMixedPlayer/";
        // The small player starts on its picture panel. A swipe of 50 moves to the video item, and
        // a swipe of -50 moves back to the first item, shown as index 1.
        Assert.True(Ui(min + "picturePanel").activeSelf);
        Assert.Equal("石桥", Text(min + "txtTitle"));
        StubEngine.Frames(2);
        Host.Step("swipe:Canvas/" + min + "dragArea>50");
        Assert.Equal("石桥视频", Text(min + "txtTitle"));
        Assert.True(Ui(min + "videoPanel").activeSelf);
        Host.Step("swipe:Canvas/" + min + "dragArea>-50");
        Assert.Equal("1", Text(min + "indexGroup/txtCurIndex"));
        // Swiping forward again leaves it on the second item, which the small player shows as
        // index 2 after the large player returns.
        Host.Step("swipe:Canvas/" + min + "dragArea>50");

        StubInput.Click("Canvas/" + min + "btMax");
        StubEngine.Frames(2);
        string max = "Layer5/UIMaxPositionPlayer/";
        Assert.Equal("石桥视频", Text(max + "txtTitle"));
        // The large player lists six entries, with PlayerListItem1 toggled on.
        Assert.Equal(6, Ui(max + "playList/Content").transform.childCount);
        Assert.True(Ui(max + "playList/Content/PlayerListItem1").GetComponent<Toggle>().isOn);
        StubInput.Click("Canvas/" + max + "btReturn");
        StubEngine.Frames(2);
        // After the return the small player sits in Layer5, not in Layer3 where it first opened.
        Assert.Equal("2", Text("Layer5/UIMinMixedPlayer/indexGroup/txtCurIndex"));
        var mp = GameObject.Find("PositionVideoPlayer(Clone)").GetComponent<MediaPlayer>();
        // A Stalled event is raised by hand. It must be logged once and leave background music off
        // while the player is open.
        mp.Events.Invoke(mp, MediaPlayerEvent.EventType.Stalled, ErrorCode.None);
        Assert.Single(StubEngine.Logs, l => l.Contains("EventType.Stalled"));
        Assert.False(SoundManager.IsBgmOn);
        StubInput.Click("Canvas/Layer5/UIMinMixedPlayer/btClose");
        StubEngine.Frame();
        Assert.Null(Ui("Layer5/UIMinMixedPlayer"));
        // Closing the small player turns background music back on.
        Assert.True(SoundManager.IsBgmOn);
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void TheLargePlayerOpensOnTheSeventhOfSevenPositionVideos()
    {
        ScenicTests.EnterArea(before: dir =>
        {
            string file = Path.Combine(dir, "scenic/resort/video/extra@resort_id=7");
            var roads = JArray.Parse(File.ReadAllText(file));
            // Picks the first position-video event of road 0 and its first ext_value entry.
            JToken mix = roads[0]["tl_evts"].First(e => (string)e["process_type"] == "TimelineEventProcessorPositionVideo")["ext_value"][0];
            // Copies of the second item are appended as 视频2 to 视频6, which makes seven items, and
            // curIndex 6 selects the last of them.
            for (int i = 2; i < 7; i++) ((JArray)mix["data"]).Add(new JObject((JObject)mix["data"][1]) { ["name"] = "视频" + i });
            mix["curIndex"] = 6;
            File.WriteAllText(file, roads.ToString());
        });
        WalkToLabel("UILablePositionVideo");
        StubInput.Click("Canvas/Layer3/UILablePositionVideo/btPlay");
        StubInput.Click("Canvas/Layer3/UIMinMixedPlayer/btMax");
        StubEngine.Frames(2);
        // The title shows the seventh item, so curIndex carries through the small player to the
        // large one.
        Assert.Equal("视频6", Text("Layer5/UIMaxPositionPlayer/txtTitle"));
        StubInput.Click("Canvas/Layer5/UIMaxPositionPlayer/btReturn");
        StubInput.Click("Canvas/Layer5/UIMinMixedPlayer/btClose");
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void TheSpecialLabelPlaysThe360ClipOnceAndClosesAtItsEndOrOnReturn()
    {
        Enter();
        WalkToLabel("UILableSpecialVideo");
        StubInput.Click("Canvas/Layer3/UILableSpecialVideo/btPlay");
        var mp = GameObject.Find("SpecialVideoPlayer(Clone)").GetComponent<MediaPlayer>();
        Assert.Equal("https://media.example/v/s1.mp4", mp.m_VideoPath);
        Assert.Equal("湖心全景", Text("Layer3/UISpecial360VideoPlayer/txtTitle"));
        // At the clip's end the 360 player closes itself and background music resumes.
        Assert.True(StubEngine.RunUntil(() => Ui("Layer3/UISpecial360VideoPlayer") == null, 700));
        Assert.True(SoundManager.IsBgmOn);

        // On a second play, btReturn closes the player and destroys its media player object within
        // two frames.
        StubInput.Click("Canvas/Layer3/UILableSpecialVideo/btPlay");
        Assert.NotNull(Ui("Layer3/UISpecial360VideoPlayer"));
        StubInput.Click("Canvas/Layer3/UISpecial360VideoPlayer/btReturn");
        StubEngine.Frames(2);
        Assert.Null(Ui("Layer3/UISpecial360VideoPlayer"));
        Assert.Null(GameObject.Find("SpecialVideoPlayer(Clone)"));

        // When the panel is opened with no data through UIMgr, btReturn must still close it.
        Singleton<UIMgr>.Instance.Open("UISpecial360VideoPlayer", null, UILayer.Layer3);
        StubInput.Click("Canvas/Layer3/UISpecial360VideoPlayer/btReturn");
        StubEngine.Frames(2);
        Assert.Null(Ui("Layer3/UISpecial360VideoPlayer"));
    }

    [Fact]
    public void ABranchEventShowsOneButtonPerRoadAndAClickTakesThatRoad()
    {
        Enter();
        Walk(() => Ui("Layer1/RoadBigButton(Clone)") != null);
        Host.Step("release");
        StubEngine.Frame();
        Assert.Equal("山间小路", Text("Layer1/RoadBigButton(Clone)/txtVideoName"));
        // Only the leading digits of the percentage are checked.
        Assert.StartsWith("88", Text("Layer1/RoadBigButton(Clone)/txtPercent"));
        Assert.Equal("湖边步道", Text("Layer1/RoadMinButton(Clone)/txtVideoName"));
        // tipRewind is shown on the small button only.
        Assert.True(Ui("Layer1/RoadMinButton(Clone)/tipRewind").activeSelf);
        Assert.False(Ui("Layer1/RoadBigButton(Clone)/tipRewind").activeSelf);
        Assert.True(StubInput.Click("Canvas/Layer1/RoadBigButton(Clone)"));
        // The click switches the current video to road 102, and the loading panel must be gone
        // before the buttons are checked.
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        Assert.Null(Ui("Layer1/RoadBigButton(Clone)"));
        Assert.Null(Ui("Layer1/RoadMinButton(Clone)"));
    }

    [Fact]
    public void ABranchToAnUnboughtRoadShowsItsPriceAndLeavingTheWindowHidesTheButtons()
    {
        var extra = JArray.Parse(File.ReadAllText(Path.Combine(Host.SampleData(), "scenic/resort/video/extra@resort_id=7")));
        // Road 1 gets a price of 3. Road 0 keeps only its last event, moved to 1.5 s with a 1 s
        // span, so the window ends near 2.5 s.
        extra[1]["price"] = 3;
        extra[0]["tl_evts"] = new JArray(extra[0]["tl_evts"].Last);
        extra[0]["tl_evts"][0]["key_time"] = 1.5;
        extra[0]["tl_evts"][0]["span_time"] = 1;
        Enter("scenic/resort/video/extra@resort_id=7", extra.ToString());
        Walk(() => Ui("Layer1/RoadBigButton(Clone)") != null && Ui("Layer1/RoadBigButton(Clone)").activeSelf);
        // Price 3 is shown with the currency sign and two decimals, and the goods for road 102
        // were requested from the server.
        Assert.Equal("￥3.00", Text("Layer1/RoadBigButton(Clone)/priceBox/bg/txtPrice"));
        Assert.True(Ui("Layer1/RoadBigButton(Clone)/priceBox").activeSelf);
        Assert.Contains(Host.Server.Requests, r => r.Contains("/order/goods?id=102"));
        Assert.True(StubEngine.RunUntil(() => Ui("Layer1/RoadBigButton(Clone)") == null, 100));
        // The buttons go when the window closes, so road time then lies between 2.5 and 3 seconds,
        // just past key time plus span.
        Assert.InRange(RoadTime, 2.5f, 3f);
    }

    [Fact]
    public void GameEntryEventsOpenTheirGameLabelsByTypeAndCloseThemOnLeaving()
    {
        Enter();
        // Eighty frames pass before MsgCenter selects road 102 by its id.
        StubEngine.Frames(80);
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", 102L);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        Walk(() => Ui("Layer3/UILabelGameCrazyBall") != null);
        Assert.True(Ui("Layer3/UILabelGameCrazyBall/btPlay").activeInHierarchy);
        // The stack label replaces the crazy-ball label as the next event starts, and it closes
        // too by 10 to 11 seconds of road time.
        Assert.True(StubEngine.RunUntil(() => Ui("Layer3/UILabelGameStack") != null, 300));
        Assert.Null(Ui("Layer3/UILabelGameCrazyBall"));
        Assert.True(StubEngine.RunUntil(() => Ui("Layer3/UILabelGameStack") == null, 300));
        Assert.InRange(RoadTime, 10f, 11f);
    }

    [Fact]
    public void TurningAroundLeavesTheEnteredEventsSoTheOtherDirectionEntersThem()
    {
        Enter();
        string title = "Layer1/UIMainPanel/VoiceTip/txtVoiceTitle";
        Walk(() => Text(title) == "湖边导览");
        Host.Step("release");
        // Turning back enters the reverse event, whose title replaces the forward one.
        StubInput.Click("Canvas/Layer1/UIMainPanel/Bottom/btTurnBack");
        Assert.True(StubEngine.RunUntil(() => Text(title) == "返程导览", 30));
        // The camera switch is waited out before each further turn.
        Assert.True(StubEngine.RunUntil(() => !TCameraController.switching, 100));
        StubInput.Click("Canvas/Layer1/UIMainPanel/Bottom/btTurnBack");
        Assert.True(StubEngine.RunUntil(() => Text(title) == "湖边导览", 30));

        Assert.True(StubEngine.RunUntil(() => !TCameraController.switching, 100));
        WalkToLabel("UILableKnowledgeVideo");
        // Turning around while the label is open closes it within one frame.
        StubInput.Click("Canvas/Layer1/UIMainPanel/Bottom/btTurnBack");
        StubEngine.Frame();
        Assert.Null(Ui("Layer3/UILableKnowledgeVideo"));
    }

    [Fact]
    public void UnknownTypesEmptyOrPlainPayloadsAndTheOtherDirectionOpenNoLabel()
    {
        var extra = JArray.Parse(File.ReadAllText(Path.Combine(Host.SampleData(), "scenic/resort/video/extra@resort_id=7")));
        // Four events all at 1 s: a map type, an empty Video2D, a game entry that applies only to
        // the other direction, and an audio event whose ext_value is a plain string instead of a
        // list.
        extra[0]["tl_evts"] = JArray.Parse("[" +
            "{'process_type':'TimelineEventProcessorMap','key_time':1,'span_time':1,'forward_flag':true,'ext_value':[]}," +
            "{'process_type':'TimelineEventProcessorVideo2D','key_time':1,'span_time':1,'forward_flag':true,'ext_value':[]}," +
            "{'process_type':'TimelineEventProcessorGameEntry','key_time':1,'span_time':1,'forward_flag':false,'ext_value':[{'type':'Stack'}]}," +
            "{'process_type':'TimelineEventProcessorAudio','key_time':1,'span_time':1,'forward_flag':true,'evt_name':'纯文本','ext_value':'lake'}]");
        Enter("scenic/resort/video/extra@resort_id=7", extra.ToString());
        // The plain-string audio event still sets its title. No label opens in Layer3, and the
        // missing log line shows that no voice-pack data was set.
        Walk(() => Text("Layer1/UIMainPanel/VoiceTip/txtVoiceTitle") == "纯文本");
        Assert.Equal(0, Ui("Layer3").transform.childCount);
        Assert.DoesNotContain(StubEngine.Logs, l => l.Contains("设置语音包数据"));
        Assert.Empty(StubEngine.Errors);
    }
}
