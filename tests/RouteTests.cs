/*
 * Drives route walking in scene 1 end to end through the test host. It covers joystick sectors and
 * the states they set, the timeline following the video, camera panning, the drag-to-lock gesture,
 * the turn-back button swapping cameras and characters, road switches at clip ends, seeks, the
 * road-end panel, the scenic point button, playback speed and the player component's rewind rules.
 * Most tests enter the sample area with ScenicTests.EnterArea and then step frames; 30 frames move
 * the video about one second, which most time ranges check. The static properties look objects up
 * on every access. Seek and Turn wrap the waits that a switch or a turn needs.
 */
using System.Linq;
using Assets.Script.VideoPlayer;
using Example;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.Core.Character;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

/// <summary>Walking the route in scene 1: stick, camera, lock, turn, auto-switch, road end, scenic point button, seek, tap.</summary>
public class RouteTests
{
    /// <summary>
    /// Path prefix of the main panel; Top and the button paths are built from it.
    /// </summary>
    const string Main = "Canvas/Layer1/UIMainPanel/";
    /// <summary>
    /// Path of the lock drag area on the spawned joystick; its UnlockArea child takes the unlocking
    /// drag.
    /// </summary>
    const string Lock = "DynamicJoystickN(Clone)/Area/AutoLock";

    static IVideoPlayer Player => Object.FindObjectOfType<TLController>().videoPlayer;
    static ETCJoystick Stick => Object.FindObjectOfType<ETCJoystick>();
    static AutoLockJoystickComponent AutoLock => Object.FindObjectOfType<AutoLockJoystickComponent>();
    static Transform Cam => TCameraController.Instance.ForwardCamTrans;
    static bool Top => GameObject.Find(Main + "Top") != null;
    static GameObjectLoader Loader => Singleton<ModuleMgr>.Instance.GetModule("GameObjectLoader") as GameObjectLoader;

    static void Walk(float x, float y, int frames) { Stick.StubMove(new Vector2(x, y)); StubEngine.Frames(frames); }
    /// <summary>
    /// Waits 80 frames first, because a switch soon after another is not taken. It then seeks by
    /// id, where a negative id plays backward, and waits for the absolute id to be current, loading
    /// to finish and autoSwitchVideo to come back on.
    /// </summary>
    static void Seek(long id, float time)
    {
        StubEngine.Frames(80);
        MsgCenter.Call(new object(), "VideoSelector_SelectVideoByVideoIDSeek", id, time);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == System.Math.Abs(id) && !UILoadingPanel.isLoading && TLController.autoSwitchVideo, 300));
    }
    /// <summary>
    /// Clicks the turn-back button and waits 62 frames, enough for the camera switch to finish.
    /// </summary>
    static void Turn()
    {
        Assert.True(StubInput.Click(Main + "Bottom/btTurnBack"));
        StubEngine.Frames(62);
    }

    [Fact]
    public void StickUpWalksForwardAndTheTimelineFollowsUntilRelease()
    {
        ScenicTests.EnterArea();
        float start = Player.CurTime;
        Walk(0, 1, 30);
        // Stick up sets the state to Up with forward play. 30 frames move about 1 s, and the
        // PlayableDirector time matches the video time to one decimal place.
        Assert.Equal(JoystickSate.Up, TLController.ControlState);
        Assert.True(PlayerState.ForwardPlay);
        Assert.InRange(Player.CurTime, start + 0.9f, start + 1.1f);
        Assert.Equal(Player.CurTime, (float)Object.FindObjectOfType<PlayableDirector>().time, 1);
        // Three frames after release the state is Stop, and the time then holds to two decimal
        // places for 20 more frames.
        Stick.StubRelease();
        StubEngine.Frames(3);
        float stop = Player.CurTime;
        StubEngine.Frames(20);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
        Assert.Equal(stop, Player.CurTime, 2);
    }

    [Fact]
    public void WithMovingVisibleTheStickShowsWhileItMovesAndHidesOnRelease()
    {
        // The flag is set on the prefab before entry so the spawned joystick copies it, and it is
        // cleared right after because the loaded resource is shared.
        ScenicTests.EnterArea(before: _ => ((GameObject)Resources.Load("UI/DynamicJoystickN")).GetComponent<JoystickManager>().useMovingVisible = true);
        ((GameObject)Resources.Load("UI/DynamicJoystickN")).GetComponent<JoystickManager>().useMovingVisible = false;
        var group = Object.FindObjectOfType<JoystickManager>().GetComponent<CanvasGroup>();
        // With useMovingVisible set, the stick's alpha is 1 while it moves and 0 within 3 frames
        // of release.
        Walk(0, 1, 5);
        Assert.Equal((1f, JoystickSate.Up), (group.alpha, TLController.ControlState));
        Stick.StubRelease();
        StubEngine.Frames(3);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void StickDownTurnsTheCharacterAndPlaysTheRouteBack()
    {
        ScenicTests.EnterArea();
        // After 2 s forward, stick down sets Down and plays about 1 s backward in 30 frames. It
        // also turns the character to a yaw of 180°.
        Walk(0, 1, 60);
        float at = Player.CurTime;
        Walk(0, -1, 30);
        Assert.Equal(JoystickSate.Down, TLController.ControlState);
        Assert.False(PlayerState.ForwardPlay);
        Assert.InRange(Player.CurTime, at - 1.1f, at - 0.8f);
        Transform character = Object.FindObjectOfType<TCharacterController>().Character;
        Assert.True(Quaternion.Angle(character.rotation, Quaternion.Euler(0, 180, 0)) < 1);
    }

    [Fact]
    public void SideSectorsPanTheCameraOneDegreeAFrameAndReleaseStopsIt()
    {
        ScenicTests.EnterArea();
        // A sideways push leaves the state at Stop and pans the forward camera 1° per frame, so 30
        // frames give a yaw of about 30. Release stops the panning, and 20 frames to the left then
        // remove about 20°.
        Walk(1, 0, 30);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
        Assert.InRange(Cam.eulerAngles.y, 29f, 31f);
        Stick.StubRelease();
        float yaw = Cam.eulerAngles.y;
        StubEngine.Frames(10);
        Assert.Equal(yaw, Cam.eulerAngles.y, 2);
        Walk(-1, 0, 20);
        Assert.InRange(Cam.eulerAngles.y, yaw - 21f, yaw - 19f);
    }

    [Fact]
    public void ALongUpwardDragLocksWalkingOnUntilUnlocked()
    {
        ScenicTests.EnterArea();
        Stick.StubMove(new Vector2(0, 1));
        // Locking needs the stick held while a 4-step drag moves from y 200 to y 700 on the lock
        // area. After release, walking continues at about 1 s per 30 frames.
        StubInput.Drag(GameObject.Find(Lock), new Vector2(500, 200), new Vector2(500, 700), 4);
        Stick.StubRelease();
        Assert.True(AutoLock.Locked);
        float at = Player.CurTime;
        StubEngine.Frames(30);
        Assert.InRange(Player.CurTime, at + 0.9f, at + 1.1f);
        // Locked, the per-frame check switches at the clip's end without the stick.
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102, 700));
        // A leftward drag on UnlockArea unlocks and sets the state to Stop.
        StubInput.Drag(GameObject.Find(Lock + "/UnlockArea"), new Vector2(500, 500), new Vector2(400, 500));
        Assert.False(AutoLock.Locked);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);

        Stick.StubMove(new Vector2(0, 1));
        // A drag that only reaches y 500 is too short, so it does not lock.
        StubInput.Drag(GameObject.Find(Lock), new Vector2(500, 200), new Vector2(500, 500), 4);
        Stick.StubRelease();
        Assert.False(AutoLock.Locked);
        Stick.StubMove(new Vector2(0, 1));
        StubInput.Drag(GameObject.Find(Lock), new Vector2(500, 200), new Vector2(500, 700), 4);
        Stick.StubRelease();
        // The unlock message acts like the unlocking drag: the stick is unlocked and the state is
        // Stop.
        MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
        Assert.False(AutoLock.Locked);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
    }

    [Fact]
    public void UnlockingANewAreaJoystickStopsWalking()
    {
        ScenicTests.EnterArea();
        // Rebuilds the area joystick for id 3333. The new JoystickManager becomes
        // JoystickManager.Instance, and locking and unlocking it still drive the state.
        MsgCenter.Call(this, "JoystickModule_InitNewAreaJoystick", 3333);
        StubEngine.Frames(2);
        Assert.Same(Object.FindObjectOfType<JoystickManager>(), JoystickManager.Instance);
        Stick.StubMove(new Vector2(0, 1));
        StubInput.Drag(GameObject.Find(Lock), new Vector2(500, 200), new Vector2(500, 700), 4);
        Stick.StubRelease();
        Assert.True(AutoLock.Locked);
        StubEngine.Frames(10);
        Assert.Equal(JoystickSate.Up, TLController.ControlState);
        StubInput.Drag(GameObject.Find(Lock + "/UnlockArea"), new Vector2(500, 500), new Vector2(400, 500));
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
    }

    [Fact]
    public void TheTurnButtonFlipsStateCamerasAndCharacter()
    {
        ScenicTests.EnterArea();
        Walk(0, 1, 60);
        Stick.StubRelease();
        // Both cameras are captured before the turn. After it, the back camera is active at depth
        // 1, the forward camera is inactive at depth -1, and the character is the backward
        // character's child.
        Transform forwardCam = Cam, backCam = Loader.backwardCam.transform.GetChild(0);
        Turn();
        Assert.False(PlayerState.ForwardState);
        Assert.False(TCameraController.switching);
        Assert.Same(backCam, Cam);
        Assert.True(backCam.gameObject.activeInHierarchy);
        Assert.False(forwardCam.gameObject.activeInHierarchy);
        Assert.Equal(1, backCam.GetComponent<Camera>().depth);
        Assert.Equal(-1, forwardCam.GetComponent<Camera>().depth);
        Assert.Same(Loader.backwardChar.transform.GetChild(0), Object.FindObjectOfType<TCharacterController>().Character);
        float at = Player.CurTime;
        // Facing backward, stick up plays the video about 1 s backward; a second Turn brings the
        // forward camera back.
        Walk(0, 1, 30);
        Assert.False(PlayerState.ForwardPlay);
        Assert.InRange(Player.CurTime, at - 1.1f, at - 0.8f);
        Stick.StubRelease();
        Turn();
        Assert.True(forwardCam.gameObject.activeInHierarchy);
        Assert.False(backCam.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AForwardRoadOpenedDuringATurnEndsOnTheForwardCamera()
    {
        ScenicTests.EnterArea();
        StubEngine.Frames(60);
        // The scenic point button is clicked 20 frames into a turn, well before the 62 frames that
        // Turn waits. Once switching ends, the player faces forward on the forward camera.
        Assert.True(StubInput.Click(Main + "Bottom/btTurnBack"));
        StubEngine.Frames(20);
        Assert.True(StubInput.Click("Canvas/Layer2/UIButtonDefaultScenicPoint/btSwitchScenicPoint"));
        Assert.True(StubEngine.RunUntil(() => !TCameraController.switching, 300));
        Assert.True(PlayerState.ForwardState);
        Assert.Same(Loader.forwardCam.transform.GetChild(0), Cam);
        Assert.True(Cam.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ARoadWithoutAScenicPointAfterOneWithAPointReportsNoneAsPassed()
    {
        // Serves a single spot, id 71 on video 101 at 6 s.
        ScenicTests.EnterArea(before: dir => World.Serve(dir, "scenic/spots@page=1&page_size=40&resort_id=7",
            "{\"list\":[{\"id\":71,\"name\":\"湖畔亭\",\"video_info\":{\"video_id\":101,\"video_time\":6}}]}"));
        Stick.StubMove(new Vector2(0, 1));
        // Walking past 6 s logs spot 71. After the switch to road 102, which has no spot here, no
        // log entry for spot 0 may appear.
        Assert.True(StubEngine.RunUntil(() => StubEngine.Logs.Any(l => l.Contains("走过景点：71")), 100));
        Stick.StubRelease();
        StubEngine.Frames(60);
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", 102L);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        Walk(0, 1, 60);
        Assert.DoesNotContain(StubEngine.Logs, l => l.Contains("走过景点：0"));
    }

    [Fact]
    public void TheScenicPointModuleRegisteredAgainKeepsOneSetOfSpots()
    {
        ScenicTests.EnterArea();
        StubEngine.Frames(40);
        var mgr = Singleton<ModuleMgr>.Instance;
        // Releasing and recreating the module loads the spots again, and the count must stay at
        // the sample's 3.
        mgr.ReleaseModule("ScenicPointButtonHandler");
        mgr.CreateModule("ScenicPointButtonHandler");
        StubEngine.Frames(40);
        Assert.Equal(3, Singleton<RENVARIX.Data.DataProxy>.Instance.ScenicPointInfos.Count);
    }

    [Fact]
    public void AfterATurnTheScenicPointButtonWalksForwardAndTheNextTurnStillTurns()
    {
        ScenicTests.EnterArea();
        StubEngine.Frames(60);
        Turn();
        // After a turn, the scenic point button opens its road forward and sets the state label to
        // its forward text. Walking then reaches road 102, and a later Turn still flips to
        // backward.
        Assert.True(StubInput.Click("Canvas/Layer2/UIButtonDefaultScenicPoint/btSwitchScenicPoint"));
        Assert.True(StubEngine.RunUntil(() => TLController.autoSwitchVideo && !UILoadingPanel.isLoading, 300));
        Assert.True(PlayerState.ForwardState);
        Assert.Equal("正向", Object.FindObjectOfType<PlayerState>().txtForwardState.text);
        Stick.StubMove(new Vector2(0, 1));
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102, 600));
        Stick.StubRelease();
        Assert.True(StubEngine.RunUntil(() => TLController.autoSwitchVideo && !UILoadingPanel.isLoading, 300));
        Turn();
        Assert.False(TCameraController.switching);
        Assert.False(PlayerState.ForwardState);
    }

    [Fact]
    public void ASeekAfterTheLastRoadsEndPlaysFromThatTimeAndTheEndStaysClosed()
    {
        ScenicTests.EnterArea();
        // Seeking to 15 s on road 102 and walking 150 frames reaches the road end and opens its
        // panel. After the panel is closed, a seek to 7.5 s plays from there and the panel stays
        // closed.
        Seek(102, 15);
        Walk(0, 1, 150);
        Stick.StubRelease();
        Assert.True(StubInput.Click("Canvas/Layer5/UIRoadEndPanel/btClose"));
        Seek(102, 7.5f);
        Assert.Null(GameObject.Find("Canvas/Layer5/UIRoadEndPanel"));
        Assert.InRange(Player.CurTime, 7.5f, 8f);
    }

    [Fact]
    public void ReleasingTheStickKeepsReportingTheTimeItStoppedAt()
    {
        ScenicTests.EnterArea();
        Walk(0, 1, 60);
        float at = Player.CurTime;
        Stick.StubRelease();
        for (int i = 0; i < 3; i++) { StubEngine.Frame(); Assert.InRange(Player.CurTime, at, at + 0.1f); }
    }

    [Fact]
    public void WalkingBothRoadsCountsEachRoadsScenicPoint()
    {
        ScenicTests.EnterArea();
        Stick.StubMove(new Vector2(0, 1));
        // Walks from entry through both roads until the road-end panel opens, within 1500 frames.
        // The panel must list exactly one not-passed item, matched by its name.
        Assert.True(StubEngine.RunUntil(() => GameObject.Find("Canvas/Layer5/UIRoadEndPanel") != null, 1500));
        Assert.Equal(new[] { "山顶" }, GameObject.Find("Canvas/Layer5/UIRoadEndPanel").GetComponentsInChildren<UnTourItem>().Select(i => i.sNameTex.text));
    }

    [Fact]
    public void TheNextRoadPlaysAtTheChosenSpeed()
    {
        ScenicTests.EnterArea();
        // The 2X toggle carries over to the next road: after the automatic switch to 102, 30
        // frames advance about 2 s.
        StubInput.Click(Main + "Top/tgSpeed2X");
        Stick.StubMove(new Vector2(0, 1));
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && TLController.autoSwitchVideo && !UILoadingPanel.isLoading, 600));
        float at = Player.CurTime;
        StubEngine.Frames(30);
        Assert.InRange(Player.CurTime, at + 1.9f, at + 2.1f);
    }

    [Fact]
    public void TheSampleSpotsShowOnTheBigMap()
    {
        ScenicTests.EnterArea();
        // The big map shows one marker for each of the sample's 3 spots, with no errors.
        Assert.True(StubEngine.RunUntil(() => TLController.gpsRoute != null && TLController.gpsRoute.fullRoute.Count > 0, 300));
        Assert.True(StubInput.Click("MapUI(Clone)/Canvas/MaskPanel/Mask"));
        StubEngine.Frames(3);
        Assert.Equal(3, OnlineMapsMarkerManager.instance.ToArray().Length);
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void WalkingIntoAClipsEndOpensTheNextRoad()
    {
        ScenicTests.EnterArea();
        Stick.StubMove(new Vector2(0, 1));
        // Walking into the clip end switches to road 102. The plain 102 clip path is opened first,
        // and once loading ends, opening the 102_yy variant is logged.
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102, 700));
        Assert.Equal("https://media.example/v/102.mp4", Object.FindObjectOfType<TLController>().lastOpenPath);
        Assert.True(StubEngine.RunUntil(() => !UILoadingPanel.isLoading && TLController.autoSwitchVideo, 300));
        Assert.Contains(StubEngine.Logs, l => l.Contains("open https://media.example/v/102_yy.mp4"));
    }

    [Fact]
    public void TheRoadEndListsTheSpotsNotPassedAndAnItemSeeksToOne()
    {
        ScenicTests.EnterArea();
        Seek(102, 15);
        Walk(0, 1, 150);
        var panel = GameObject.Find("Canvas/Layer5/UIRoadEndPanel");
        Assert.NotNull(panel);
        // 72 was passed on this road; 71 counts as passed when the spots came before the entry's first check.
        UnTourItem[] items = panel.GetComponentsInChildren<UnTourItem>();
        // The spot passed on this road is left out of the list, and another item is listed. Its
        // btTour button closes the panel and seeks to road 102 at 18 s.
        Assert.DoesNotContain(items, i => i.sNameTex.text == "观景台");
        UnTourItem top = Assert.Single(items, i => i.sNameTex.text == "山顶");
        Stick.StubRelease();
        StubEngine.Frames(80);
        Assert.True(StubInput.Click(top.transform.Find("btTour").gameObject));
        Assert.True(StubEngine.RunUntil(() => !UILoadingPanel.isLoading && TLController.autoSwitchVideo, 300));
        Assert.Null(GameObject.Find("Canvas/Layer5/UIRoadEndPanel"));
        Assert.Equal(102, TLController.currentVideoID);
        Assert.InRange(Player.CurTime, 18f, 18.5f);

        // The panel is reopened by message: btClose turns autoSwitchVideo back on after the test
        // cleared it, and btExit sends returnAndroidNormal once.
        MsgCenter.Call(this, "RoadEndHandle_OpenRoadEndPanel", null);
        StubEngine.Frame();
        TLController.autoSwitchVideo = false;
        Assert.True(StubInput.Click("Canvas/Layer5/UIRoadEndPanel/btClose"));
        StubEngine.Frame();
        Assert.True(TLController.autoSwitchVideo);
        Assert.Null(GameObject.Find("Canvas/Layer5/UIRoadEndPanel"));
        MsgCenter.Call(this, "RoadEndHandle_OpenRoadEndPanel", null);
        StubEngine.Frame();
        Assert.True(StubInput.Click("Canvas/Layer5/UIRoadEndPanel/btExit"));
        Assert.Single(World.Native("returnAndroidNormal"));
    }

    [Fact]
    public void WithEverySpotPassedTheRoadEndShowsItsSecondPanel()
    {
        // A fresh sample serves only spot 72, and isFirstTime is set to 1. With every spot passed
        // at the road end, Panel2 shows and Panel1 does not.
        string dir = World.FreshSample();
        World.Serve(dir, "scenic/spots@page=1&page_size=40&resort_id=7", "{\"list\":[{\"id\":72,\"name\":\"观景台\",\"video_info\":{\"video_id\":102,\"video_time\":12}}]}");
        PlayerPrefs.SetInt("isFirstTime", 1);
        Host.Start(ScenicTests.Enter);
        Assert.True(StubEngine.RunUntil(() => TLController.autoSwitchVideo, 300));
        Seek(102, 15);
        Walk(0, 1, 150);
        Assert.Null(GameObject.Find("Canvas/Layer5/UIRoadEndPanel/Panel1"));
        Assert.NotNull(GameObject.Find("Canvas/Layer5/UIRoadEndPanel/Panel2"));
    }

    [Fact]
    public void TheScenicPointButtonGoesToTheCurrentRoadsPointAndFollowsSwitches()
    {
        string dir = World.FreshSample();
        // Road 101 points to spot 71 and leads on to 102; road 102 points to spot 72 and back to
        // -101. The button names the current road's spot, seeks to it between 6 and 6.5 s, and
        // after walking onto 102 names 102's spot.
        World.Serve(dir, "scenic/resort/video/extra@resort_id=7", "[{\"id\":101,\"default_next_video_id\":102,\"scene_point_id\":71,\"road_type\":-1,\"tl_evts\":[]}," +
            "{\"id\":102,\"default_previous_video_id\":-101,\"scene_point_id\":72,\"tl_evts\":[]}]");
        PlayerPrefs.SetInt("isFirstTime", 1);
        Host.Start(ScenicTests.Enter);
        const string bt = "Canvas/Layer2/UIButtonDefaultScenicPoint/btSwitchScenicPoint";
        Assert.True(StubEngine.RunUntil(() => GameObject.Find(bt) != null, 300));
        Assert.Equal("前往 湖畔亭", GameObject.Find(bt + "/txtScenicPointName").GetComponent<Text>().text);
        StubEngine.Frames(60);
        Assert.True(StubInput.Click(bt));
        Assert.True(StubEngine.RunUntil(() => TLController.autoSwitchVideo && !UILoadingPanel.isLoading && Player.CurTime > 6, 300));
        Assert.InRange(Player.CurTime, 6f, 6.5f);
        Walk(0, 1, 450);
        Assert.Equal(102, TLController.currentVideoID);
        Assert.Equal("前往 观景台", GameObject.Find(bt + "/txtScenicPointName").GetComponent<Text>().text);
    }

    [Fact]
    public void ASeekMessageOpensTheVideoAtThatTimeBehindTheLoadingOverlay()
    {
        ScenicTests.EnterArea();
        StubEngine.Frames(80);
        // The loading overlay is up within the call itself, before any frame. When it clears, road
        // 102 plays from 8 s with auto switching on.
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoIDSeek", 102L, 8f);
        Assert.True(UILoadingPanel.isLoading);
        Assert.True(StubEngine.RunUntil(() => !UILoadingPanel.isLoading, 300));
        Assert.Equal(102, TLController.currentVideoID);
        Assert.InRange(Player.CurTime, 8f, 8.5f);
        Assert.True(TLController.autoSwitchVideo);
    }

    [Fact]
    public void InLandscapeATapOutsideTheMapTogglesTheMainPanelAndWalkingHidesIt()
    {
        ScenicTests.EnterArea();
        // Builds a 400×300 map area centred at (200, 150), which spans 0–400 by 0–300. Taps at
        // (900, 500) toggle the Top bar, a tap at (100, 100) inside the area does not, and walking
        // hides the bar.
        var map = new GameObject("MapPanel", typeof(RectTransform));
        var rt = (RectTransform)map.transform;
        rt.sizeDelta = new Vector2(400, 300);
        rt.position = new Vector3(200, 150, 0);
        map.AddComponent<UILinkMapCamera>();
        Assert.True(Top);
        StubEngine.Tap(900, 500);
        Assert.False(Top);
        StubEngine.Tap(100, 100);
        Assert.False(Top);
        StubEngine.Tap(900, 500);
        Assert.True(Top);
        Walk(0, 1, 2);
        Assert.False(Top);
    }

    [Fact]
    public void TurnedAroundWalkingIntoTheStartOpensThePreviousRoadFromItsEnd()
    {
        ScenicTests.EnterArea();
        // Two seconds into road 102 and turned back, stick up plays backward into the road's
        // start. That opens road 101 near its end, between 18 and 19 s, with the state still Up
        // and play still backward.
        Seek(102, 2);
        Turn();
        Stick.StubMove(new Vector2(0, 1));
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 101, 100));
        Assert.True(StubEngine.RunUntil(() => !UILoadingPanel.isLoading, 300));
        Assert.InRange(Player.CurTime, 18f, 19f);
        Assert.Equal(JoystickSate.Up, TLController.ControlState);
        Assert.False(PlayerState.ForwardPlay);
    }

    [Fact]
    public void ThePlayerRefusesARewindAtTheStartRewindsASingleClipAndStaysStopped()
    {
        World.Fresh();
        // Tests the player on its own. With a single clip, seeking to 5 s and rewinding plays back
        // to about 4 s in 30 frames, and Stop holds the time. With a reverse path given, a rewind
        // at the start leaves the player playable at 0.01 s with no errors.
        var p = Object.Instantiate(Resources.Load<GameObject>("AVProPlayer_All")).GetComponent<AVProPlayer_All>();
        p.OpenPath("https://media.example/v/1.mp4", "");
        StubEngine.Frames(2);
        p.Seek(5);
        p.Rewind();
        StubEngine.Frames(30);
        Assert.InRange(p.CurTime, 3.9f, 4.1f);
        float at = p.CurTime;
        p.Stop();
        StubEngine.Frames(5);
        Assert.Equal(at, p.CurTime);
        p.OpenPath("https://media.example/v/1_yy.mp4", "https://media.example/v/1_yy_r.mp4");
        p.Rewind();
        StubEngine.Frames(10);
        Assert.True(p.CanPlay());
        Assert.Equal(0.01f, p.CurTime);
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void ShortPushesAndTheStopBandPauseAndLockedSidesOnlyPan()
    {
        ScenicTests.EnterArea();
        // A push of 0.7 up and a push down-right at (0.64, -0.77) both give Stop. While locked,
        // stick down keeps the state at Up, and a side push only pans, about 10° in 10 frames.
        Walk(0, 1, 10);
        Walk(0, 0.7f, 5);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
        Walk(0.64f, -0.77f, 5);
        Assert.Equal(JoystickSate.Stop, TLController.ControlState);
        Stick.StubRelease();
        Stick.StubMove(new Vector2(0, 1));
        StubInput.Drag(GameObject.Find(Lock), new Vector2(500, 200), new Vector2(500, 700), 4);
        Stick.StubRelease();
        Walk(0, -1, 10);
        Assert.Equal(JoystickSate.Up, TLController.ControlState);
        Walk(1, 0, 10);
        Assert.InRange(Cam.eulerAngles.y, 9f, 11f);
    }
}
