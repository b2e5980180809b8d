/*
 * Exercises the corner map of the scenic scene through the test host. It covers route loading and
 * coordinate conversion, the player marker following video time, switching between the small and
 * big map, zoom memory, scenic point markers and tooltips that seek the video, the open and close
 * message, the stored HideMap setting, keyword search, markers dropped by a tap, and device
 * location. EnterWithMap is the common entry: it serves two scenic points and optionally a route
 * file, enters the area, and waits until the map shows the start road at zoom 17. The static
 * properties are evaluated on every access, so they return the live objects even after a switch
 * changes them.
 */
using System.Linq;
using Assets.Script.VideoPlayer;
using Example;
using InfinityCode.OnlineMapsExamples;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The corner map of the scenic scene (MapUI): routes, the player marker, small and big map, search, markers.</summary>
public class MapTests
{
    /// <summary>
    /// Two scenic points: id 1 Gate on video 101 at 10 s, and id 2 Lake on video 102 at 12.5 s,
    /// each with a longitude and latitude geog_point. The marker, tooltip and seek checks depend on
    /// these values.
    /// </summary>
    const string Spots = "{\"list\":[{\"id\":1,\"name\":\"Gate\",\"img\":\"https://media.example/img/1.png\",\"video_info\":{\"video_id\":101,\"video_time\":10},\"geog_point\":[120.1560,30.2495]},"
        + "{\"id\":2,\"name\":\"Lake\",\"img\":\"https://media.example/img/2.png\",\"video_info\":{\"video_id\":102,\"video_time\":12.5},\"geog_point\":[120.1600,30.2508]}]}";
    /// <summary>
    /// Path of the mask that opens the big map when tapped.
    /// </summary>
    const string Mask = "MapUI(Clone)/Canvas/MaskPanel/Mask";

    /// <summary>
    /// Route, Map, MapCamera, Player and Markers look up the current instance each time they are
    /// read; Markers returns a fresh array on every read.
    /// </summary>
    static GPSRoute Route => TLController.gpsRoute;
    static OnlineMaps Map => OnlineMaps.instance;
    static Camera MapCamera => GameObject.Find("MapCamera").GetComponent<Camera>();
    static IVideoPlayer Player => Object.FindObjectOfType<TLController>().videoPlayer;
    static OnlineMapsMarker[] Markers => OnlineMapsMarkerManager.instance.ToArray();

    /// <summary>Enters the sample area (with two scenic points, or the given data) until the small map shows the start road.</summary>
    static string EnterWithMap(string hideMap = null, string route = null, string routeBody = null)
    {
        // The before callback gets the data directory and runs before entry, so the served files
        // and the HideMap pref are in place when the scene first reads them.
        string dir = ScenicTests.EnterArea(before: d =>
        {
            World.Serve(d, "scenic/spots@page=1&page_size=40&resort_id=7", Spots);
            if (route != null) World.Serve(d, route, routeBody);
            // hideMap is passed as a string and parsed into the int pref; a null value leaves the
            // pref untouched.
            if (hideMap != null) PlayerPrefs.SetInt("HideMap", int.Parse(hideMap));
        });
        // Entry counts as done once the route exists, holds points, and the map has reached zoom
        // 17, the small map's zoom.
        Assert.True(StubEngine.RunUntil(() => Route != null && Route.fullRoute.Count > 0 && Map.zoom == 17, 300));
        StubEngine.Frames(35); // a video switch needs 2.5 s since the last one
        return dir;
    }

    /// <summary>
    /// Compares coordinates within ±1e-5 degrees; for example, an expected 116.403744 accepts any
    /// value from 116.403734 to 116.403754.
    /// </summary>
    static void Near(double expected, double actual) => Assert.InRange(actual, expected - 1e-5, expected + 1e-5);

    /// <summary>
    /// Pushes the stick fully up without releasing it, so walking goes on until the test itself
    /// releases the stick.
    /// </summary>
    static void Walk() => Object.FindObjectOfType<ETCJoystick>().StubMove(new Vector2(0, 1));

    [Fact]
    public void EntryLoadsTheRoutesConvertsThemAndHandsThemToTheMap()
    {
        // Serves a two-point route for video 101 with t = 0 and t = 20.
        EnterWithMap(null, "gps/101.json", "[{\"x\":116.3975,\"y\":39.9087,\"h\":0,\"t\":0},{\"x\":116.3985,\"y\":39.9097,\"h\":0,\"t\":20}]");
        DataProxy data = Singleton<DataProxy>.Instance;
        // Route points arrive in video order, 101 then 102, with videoType 1 and 0. The map
        // manager and TLController hold the same GPSRoute, and its routes list is DataProxy's own
        // list, not a copy.
        Assert.Equal(new long[] { 101, 102 }, data.RoutePoints.Select(r => r.videoID));
        Assert.Equal(new[] { 1, 0 }, data.RoutePoints.Select(r => r.videoType));
        Assert.Same(Object.FindObjectOfType<MapManager>().m_GPSRoute, Route);
        Assert.Same(data.RoutePoints, Route.routes);
        // WGS-84 (39.9087, 116.3975) is GCJ-02 (39.910103, 116.403744)
        Near(116.403744, data.RoutePoints[0].dotTimes[0].x);
        Near(39.910103, data.RoutePoints[0].dotTimes[0].y);
        // fullRoute holds exactly the two served points, and the route starts on video 101.
        Assert.Equal(2, Route.fullRoute.Count);
        Assert.Equal(101, Route.currentVideoID);
        // Log lines are compared with the "[Log] " prefix removed. Both lines must carry the count
        // 2, and no error may be logged.
        Assert.Contains("GPS数据处理完成后数目:2", StubEngine.Logs.Select(l => l.Replace("[Log] ", "")));
        Assert.Contains(StubEngine.Logs, l => l.Contains("2====================>>>>>>>>>>>>"));
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void ThePlayerMarkerFollowsTheVideoTimeForwardAndBackward()
    {
        EnterWithMap();
        Walk();
        StubEngine.Frames(200);
        // fullRoute stores (lng, lat, time), with the time in z. k is the last point at or before
        // the current time, so the marker must lie on the straight line between points k and k+1.
        // For example, points at t 0 and t 20 with a current time of 5 give a factor of 0.25.
        Vector3 c = Route.currentPoint;
        var p = Route.fullRoute;
        int k = p.FindLastIndex(q => q.z <= c.z);
        Assert.InRange(c.z, 5f, Player.CurTime);
        Vector3 expected = Vector3.Lerp(p[k], p[k + 1], (c.z - p[k].z) / (p[k + 1].z - p[k].z));
        Near(expected.x, c.x);
        Near(expected.y, c.y);
        // walkRoute holds the k+1 passed points plus the current point. The drawn walk line
        // mirrors it in 2D, and the only 3D marker sits at the current point.
        Assert.Equal(k + 2, Route.walkRoute.Count);
        Assert.Equal(Route.walkRoute.Select(v => (Vector2)v), Route.walk_Line.points);
        OnlineMapsMarker3D marker = OnlineMapsMarker3DManager.instance.ToArray().Single();
        Assert.Equal((Vector2)c, marker.position);

        // A negative id opens road 102 played backward.
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", -102L);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        StubEngine.Frames(60);
        Assert.False(PlayerState.ForwardPlay);
        // Played backward, fullRoute is road 102's dotTimes in stored order. walkRoute starts at
        // the last point, so the walked part grows from the end, and the current time lies between
        // the playhead and 19.
        Assert.Equal(Route.routes[1].dotTimes.Select(d => new Vector3((float)d.x, (float)d.y, (float)d.t)), Route.fullRoute);
        Assert.Equal(Route.fullRoute.Last(), Route.walkRoute.First());
        Assert.InRange(Route.currentPoint.z, Player.CurTime, 19f);
        Assert.Equal((Vector2)Route.walkRoute.Last(), OnlineMapsMarker3DManager.instance.ToArray().Single().position);
    }

    [Fact]
    public void PastTheLastTimestampWalkingBackTheMarkerStaysAtTheRoutesEnd()
    {
        // Road 102 gets four points at t 0, 5, 10 and 15, all on one latitude.
        EnterWithMap(null, "gps/102.json", "[{\"x\":120.153,\"y\":30.253,\"h\":0,\"t\":0},{\"x\":120.154,\"y\":30.253,\"h\":0,\"t\":5},{\"x\":120.155,\"y\":30.253,\"h\":0,\"t\":10},{\"x\":120.156,\"y\":30.253,\"h\":0,\"t\":15}]");
        Walk();
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", -102L);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        StubEngine.Frames(20);
        // Played backward from the end, the time is still past 15, the last timestamp, so the
        // current point is held at the last route point.
        Assert.InRange(Player.CurTime, 15.5f, 19f);
        Assert.Equal((Vector2)Route.fullRoute.Last(), (Vector2)Route.currentPoint);
    }

    [Fact]
    public void TheMaskTapOpensTheBigMapWithScenicPointsAndTooltipsAndBack()
    {
        EnterWithMap();
        // The small map shows its camera in the corner rect, no scenic markers, 5 drawing elements
        // and a hidden btSmall button.
        Assert.True(MapManager.MapSmall);
        Assert.Equal(new Rect(1611.4f, 93.2f, 238.4f, 233.2f).ToString(), MapCamera.pixelRect.ToString());
        Assert.Empty(Markers);
        Assert.Equal(5, OnlineMapsDrawingElementManager.CountItems);
        Assert.False(StubInput.Find("MapUI(Clone)/Canvas/btSmall").activeSelf);

        // A tap on the mask opens the big map within 3 frames. It brings a larger camera rect, one
        // marker per scenic point labelled by id, 4 drawing elements and zoom 16.
        Assert.True(StubInput.Click(Mask));
        StubEngine.Frames(3);
        Assert.False(MapManager.MapSmall);
        Assert.Equal(new Rect(835.8f, 93.6f, 1012f, 536.2f).ToString(), MapCamera.pixelRect.ToString());
        Assert.Equal(new[] { "id = 1", "id = 2" }, Markers.Select(m => m.label));
        Near(120.16, Markers[1].position.x);
        Assert.Equal(4, OnlineMapsDrawingElementManager.CountItems);
        Assert.Equal(16, Map.zoom);
        // Tooltips carry the point names and stay disabled at zoom 16; at zoom 17 they are enabled
        // after one frame.
        Text[] tips = StubInput.Find("MapUI(Clone)/Canvas/Tooltips").GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "Gate", "Lake" }, tips.Select(t => t.text));
        Assert.All(tips, t => Assert.False(t.enabled));
        Map.zoom = 17;
        StubEngine.Frame();
        Assert.All(tips, t => Assert.True(t.enabled));

        // btSmall returns to the small map: it removes the markers and tooltip objects and
        // restores zoom 17.
        Assert.True(StubInput.Click("MapUI(Clone)/Canvas/btSmall"));
        StubEngine.Frames(3);
        Assert.True(MapManager.MapSmall);
        Assert.Empty(Markers);
        Assert.Empty(StubInput.Find("MapUI(Clone)/Canvas/Tooltips").GetComponentsInChildren<Tooltips>());
        Assert.Equal(17, Map.zoom);
    }

    [Fact]
    public void EachShowLeavesOneMarkerLoopAndABigMapShownFirstWalksToo()
    {
        EnterWithMap();
        StubInput.Click(Mask);
        StubEngine.Frames(3);
        StubInput.Click("MapUI(Clone)/Canvas/btSmall");
        StubEngine.Frames(3);
        // After one open and close cycle, map redraws are counted for 60 frames. 60 frames at 30
        // per second is 2 s, about 3.3 walks at one per 0.6 s, so 3 or 4 redraws means only one
        // walk loop is running.
        int redraws = 0;
        Map.OnMapUpdated += () => redraws++;
        StubEngine.Frames(60);
        Assert.InRange(redraws, 3, 4); // one walk every 0.6 s

        // A second GPSRoute, given a one-point walkRoute and the real fullRoute, shows the big map
        // before any small show, and 30 frames must pass without errors.
        var big = Route.gameObject.AddComponent<GPSRoute>();
        big.prefab = Route.prefab;
        big.walkRoute.Add(Vector3.zero);
        big.fullRoute.AddRange(Route.fullRoute);
        big.ShowBigMap();
        StubEngine.Frames(30);
        Assert.Empty(StubEngine.Errors);
    }

    [Fact]
    public void TheBigMapReopensAtTheUsersZoomAfterAVideoSwitch()
    {
        EnterWithMap();
        StubInput.Click(Mask);
        StubEngine.Frames(3);
        // The user's zoom of 18 on the big map survives closing and a video switch. The small map
        // goes back to 17, and reopening the big map restores 18.
        Map.zoom = 18;
        StubInput.Click("MapUI(Clone)/Canvas/btSmall");
        StubEngine.Frames(3);
        MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoID", 102L);
        Assert.True(StubEngine.RunUntil(() => Route.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        StubEngine.Frames(3);
        Assert.Equal(17, Map.zoom);
        StubInput.Click(Mask);
        StubEngine.Frames(3);
        Assert.Equal(18, Map.zoom);
    }

    [Fact]
    public void TappingAScenicPointOrItsTooltipSeeksToItsVideoAndTime()
    {
        EnterWithMap();
        StubInput.Click(Mask);
        StubEngine.Frames(3);
        // A tap 10 px off Lake's marker on screen still selects it and seeks to video 102 at that
        // point's video_time of 12.5 s.
        Vector2 at = OnlineMapsControlBase.instance.GetScreenPosition(Markers[1].position);
        StubEngine.Tap(at.x, at.y + 10);
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !UILoadingPanel.isLoading, 300));
        Assert.InRange(Player.CurTime, 12.5f, 13f);
        Assert.Contains(StubEngine.Logs, l => l.Contains("video_id = 102"));

        // The 80 frames, about 2.7 s, clear the gap needed between switches. A click on the Gate
        // tooltip then seeks to video 101 at 10 s.
        StubEngine.Frames(80);
        Tooltips gate = Object.FindObjectsOfType<Tooltips>().Single(t => t.text.text == "Gate");
        Assert.True(StubInput.Click(gate.gameObject));
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 101 && !UILoadingPanel.isLoading, 300));
        Assert.InRange(Player.CurTime, 10f, 10.5f);
    }

    [Fact]
    public void TheSettingsMessageClosesAndReopensTheMapAndShowsTheMapStick()
    {
        EnterWithMap();
        GameObject panel = StubInput.Find("MapUI(Clone)/Canvas/MaskPanel");
        GameObject stick = Object.FindObjectOfType<JoystickManager>().objMapJoystick;
        // Waits for the map camera first, because it only switches on some frames after entry.
        Assert.True(StubEngine.RunUntil(() => MapCamera.enabled, 200));
        // MapManager_OpenMap with false closes the map at once: the camera goes off, the mask
        // panel hides and the map joystick shows instead.
        MsgCenter.Call(this, "MapManager_OpenMap", false);
        Assert.False(MapCamera.enabled);
        Assert.False(panel.activeSelf);
        Assert.True(stick.activeSelf);

        // Reopening is delayed: after 140 frames the panel is still hidden, and by 160 frames both
        // camera and panel are back.
        MsgCenter.Call(this, "MapManager_OpenMap", true);
        StubEngine.Frames(140);
        Assert.False(panel.activeSelf);
        StubEngine.Frames(20);
        Assert.True(MapCamera.enabled);
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void AStoredHideMapOfZeroKeepsTheMapClosed()
    {
        // A stored HideMap of 0 keeps the camera and panel off for all 200 frames.
        EnterWithMap("0");
        StubEngine.Frames(200);
        Assert.False(MapCamera.enabled);
        Assert.False(StubInput.Find("MapUI(Clone)/Canvas/MaskPanel").activeSelf);
    }

    [Fact]
    public void SearchAddsAMarkerPerResultAndALineAFailedStatusNone()
    {
        string dir = EnterWithMap();
        // Adds the AMapSearch scene. Its GoFind button sends the location and city fields as a
        // place text query with the key dev.
        DevScenes.Add("AMapSearch");
        var search = Object.FindObjectOfType<AMapSearch>();
        search.location.text = "tea";
        search.city.text = "330100";
        Assert.True(StubInput.Click("AMapSearch/GoFind"));
        StubEngine.Frames(2);
        Assert.Contains("GET /v3/place/text?key=dev&output=json&keywords=tea&city=330100", Host.Server.Requests);
        // Each of the two results gets a marker labelled with its name, and a green line joins the
        // result points in order.
        Assert.Equal(new[] { "Tea house", "Tea garden" }, Markers.Select(m => m.label));
        var line = (OnlineMapsDrawingLine)OnlineMapsDrawingElementManager.instance.ToArray().Last();
        Assert.Equal(new[] { new Vector2(120.1512f, 30.2518f), new Vector2(120.1555f, 30.2531f) }, line.points);
        Assert.Equal(Color.green, line.color);

        int lines = OnlineMapsDrawingElementManager.CountItems;
        // Serves a reply with status 0 for the keyword none. Searching it clears the markers and
        // adds no drawing element.
        World.Serve(dir, "v3/place/text@key=dev&output=json&keywords=none&city=330100", "{\"status\":\"0\",\"info\":\"INVALID_USER_KEY\"}");
        search.location.text = "none";
        StubInput.Click("AMapSearch/GoFind");
        StubEngine.Frames(2);
        Assert.Empty(Markers);
        Assert.Equal(lines, OnlineMapsDrawingElementManager.CountItems);
    }

    [Fact]
    public void ATapOnTheBigMapDropsAMarkerAndTheDeviceLocationMovesTheGpsMarkers()
    {
        EnterWithMap();
        StubInput.Click(Mask);
        StubEngine.Frames(3);
        DevScenes.Add("CreateMarker");
        StubEngine.Frame();
        // The map coordinates under pixel (1000, 400) are read before the tap. The dropped marker,
        // labelled Marker 3, must sit exactly there, and 95 frames later the map is centred on it.
        OnlineMapsControlBase.instance.GetCoords(new Vector2(1000, 400), out double lng, out double lat);
        Vector2 tapped = new Vector2((float)lng, (float)lat);
        StubEngine.Tap(1000, 400);
        OnlineMapsMarker dropped = Markers.Last();
        Assert.Equal("Marker 3", dropped.label);
        Assert.Equal(tapped, dropped.position);
        StubEngine.Frames(95);
        Assert.Equal(tapped, Map.position);

        // With the GPS marker scenes added, the 3D marker starts inactive. A location fix plus a
        // compass reading of 90 move the Player marker, the map centre and the 3D marker to the
        // fix, activate the 3D marker and turn it to yaw 90.
        DevScenes.Add("GPSMarker");
        DevScenes.Add("GPSMarker3D");
        StubEngine.Frame();
        OnlineMapsMarker3D gps3d = OnlineMapsMarker3DManager.instance.ToArray().Last();
        Assert.False(gps3d.instance.activeSelf);
        OnlineMapsLocationServiceBase.StubSetLocation(120.1523, 30.2526);
        OnlineMapsLocationServiceBase.StubSetCompass(90);
        var fix = new Vector2(120.1523f, 30.2526f);
        Assert.Equal(fix, Markers.Single(m => m.label == "Player").position);
        Assert.Equal(fix, Map.position);
        Assert.Equal(fix, gps3d.position);
        Assert.True(gps3d.instance.activeSelf);
        Assert.Equal(90f, gps3d.transform.rotation.eulerAngles.y, 3);
    }
}
