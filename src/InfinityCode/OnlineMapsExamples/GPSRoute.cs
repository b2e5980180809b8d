/*
 * Draws route lines on an OnlineMaps map and moves a 3D player marker along the selected video's
 * route according to time. InitMap converts every route point in place through
 * Transformer.WGS2GCJ, and ChangeVideoID copies the matching route into fullRoute as x, y and
 * timestamp. ShowSmallMap or ShowBigMap clears the map and starts a coroutine that draws the
 * lines, creates the player marker and starts LoopNow. Each LoopNow tick rebuilds walkRoute from
 * fullRoute and currentTime, which is set from outside, and moves the marker. Showing a map needs
 * walkRoute to hold a point and fullRoute to hold at least two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EasyEditor;
using RENVARIX.Data;

namespace InfinityCode.OnlineMapsExamples
{
    public class GPSRoute : MonoBehaviour
    {
        /// <summary>
        /// SmallMap follows the player on its route; BigMap draws every route plus scenic point
        /// markers with tooltips.
        /// </summary>
        public enum MapType { SmallMap, BigMap }

        /// <summary>
        /// LoopNow runs while this is false; ClearMap sets it and ShowMap resets it.
        /// </summary>
        public bool stop = false;
        /// <summary>
        /// Last interpolated position from ForwardWalk or BackwardWalk; its z is the interpolated
        /// time.
        /// </summary>
        public Vector3 currentPoint;
        public GameObject prefab;
        /// <summary>
        /// Created from prefab by each show coroutine, moved by the walk methods and refocused by
        /// Update on the small map.
        /// </summary>
        private OnlineMapsMarker3D playerMarker;

        /// <summary>
        /// Current video's route as (x, y, timestamp in z), in stored order; the walk methods
        /// interpolate between neighbouring entries, so they rely on ascending timestamps.
        /// </summary>
        public List<Vector3> fullRoute = new List<Vector3>();
        public OnlineMapsDrawingLine full_Line;
        private OnlineMapsDrawingLine full_Line_bg;

        /// <summary>
        /// Walked part of the route, rebuilt on every LoopNow tick; its last point also places a
        /// newly created player marker.
        /// </summary>
        public List<Vector3> walkRoute = new List<Vector3>();
        public OnlineMapsDrawingLine walk_Line;

        public float allTime = 5;
        /// <summary>
        /// Playback time compared against the z of each fullRoute point.
        /// </summary>
        public float currentTime = 1;

        /// <summary>
        /// Scenic markers of the big map; ClearMap detaches OnMarkerClick from each before the list
        /// is cleared.
        /// </summary>
        private List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();

        /// <summary>
        /// All routes from InitMap, with coordinates already converted.
        /// </summary>
        public List<RoutePoint> routes = new List<RoutePoint>();

        private List<ScenicPoint> scenePoints = new List<ScenicPoint>();

        public bool playForward = true;
        /// <summary>
        /// Seconds between small-map refocuses in Update; 0.5 recentres at most twice a second.
        /// </summary>
        public float intervalTime = 0.5f;

        private LocateMarker m_LocateMarker;

        /// <summary>
        /// Mode set by the last ShowMap call; ShowMap reads the old value before overwriting it.
        /// </summary>
        public MapType nowMapType;

        //提示框控制相关
        private float nextFocusTime = 0f;
        public GameObject tooltipPrefab;
        /// <summary>
        /// One tooltip object per scenic marker, made by CreateTip and destroyed by ClearMap.
        /// </summary>
        Dictionary<OnlineMapsMarker, GameObject> marker_tips = new Dictionary<OnlineMapsMarker, GameObject>();
        Canvas ttipCanvas;
        /// <summary>
        /// Looked up in the parents on first use and cached; the lookup is repeated while no Canvas
        /// is found.
        /// </summary>
        public Canvas tooltipCanvas
        {
            get
            {
                if (ttipCanvas == null)
                {
                    ttipCanvas = GetComponentInParent<Canvas>();
                }
                return ttipCanvas;
            }
        }

        public RectTransform tooltipParent;

        /// <summary>
        /// Set by ChangeVideoID; the small map skips this route in its loop because full_Line
        /// already draws it.
        /// </summary>
        public long currentVideoID = 0;
        /// <summary>
        /// Type of the matching route; 0 selects the lighter colour pair.
        /// </summary>
        public int currentVideoType = 0;

        /// <summary>
        /// Zoom at the last tooltip refresh, so Update touches tooltips only when the zoom changes.
        /// </summary>
        private int lastZoom = 18;

        /// <summary>
        /// 保存当前大地图的缩放级别。
        /// </summary>
        private int saveBigMapZoom = 16;

        #region Mono

        private void Update()
        {
            // On the small map, recentres on the player marker every intervalTime seconds rather
            // than every frame.
            if (Time.time > nextFocusTime)
            {
                if (playerMarker != null && nowMapType == MapType.SmallMap)
                {
                    LocateMarker.FocusToMarker(playerMarker);
                }
                nextFocusTime = Time.time + intervalTime;
            }

            // Tooltips are shown above zoom 16 and hidden at 16 or below; for example, zooming
            // from 16 to 17 shows all of them.
            if (lastZoom != OnlineMaps.instance.zoom)
            {
                foreach (var pair in marker_tips)
                {
                    if (OnlineMaps.instance.zoom > 16)
                    {
                        pair.Value.GetComponent<Tooltips>().Show();
                    }
                    else
                    {
                        pair.Value.GetComponent<Tooltips>().Hide();
                    }
                }
                lastZoom = OnlineMaps.instance.zoom;
            }
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// 初始化线路数据
        /// </summary>
        public void InitMap(object data)
        {
            // data must be a List<RoutePoint>; with any other type routes becomes null and the
            // Count call throws.
            routes = data as List<RoutePoint>;
            print("Map Load Route Count:" + routes.Count);
            GPSTransform.Transformer transfer = new GPSTransform.Transformer();
            foreach (RoutePoint route in routes)        //坐标转换
            {
                foreach (GPSData dotTime in route.dotTimes)
                {
                    // WGS2GCJ takes latitude first, so y goes before x; the result is written back
                    // into the same GPSData objects, so the caller's list holds the converted
                    // values.
                    GPSTransform.PointLatLng point = transfer.WGS2GCJ(dotTime.y, dotTime.x);
                    dotTime.x = point.Lng;
                    dotTime.y = point.Lat;
                }
            }

        }

        /// <summary>
        /// 加载景点点位
        /// </summary>
        /// <param name="data"></param>
        public void InitScenicPoint(object data)
        {
            scenePoints.Clear();
            // Copies the caller's list, so later changes to it do not reach scenePoints; null data
            // makes the List constructor throw.
            scenePoints = new List<ScenicPoint>(data as List<ScenicPoint>);
            Debug.Log(scenePoints.Count + "====================>>>>>>>>>>>>");
        }


        /// <summary>
        /// 参数视频ID：切换视频播放
        /// </summary>
        /// <param name="o"></param>
        public void ChangeVideoID(object o)
        {
            fullRoute.Clear();
            // o must be a boxed long, or the cast throws; every route with this id is appended in
            // routes order, and the last match sets currentVideoType.
            currentVideoID = (long)o;
            foreach (RoutePoint route in routes)
            {
                if (route.videoID == currentVideoID)
                {
                    foreach (GPSData dotTime in route.dotTimes)
                    {
                        // The double coordinates and time are narrowed to float, keeping about
                        // seven significant digits.
                        fullRoute.Add(new Vector3((float)dotTime.x, (float)dotTime.y, (float)dotTime.t));
                    }
                    currentVideoType = route.videoType;
                }
            }
        }
        #endregion

        #region Public Member Function
        [Inspector]
        public void ShowSmallMap()
        {
            ShowMap(MapType.SmallMap);
        }

        [Inspector]
        public void ShowBigMap()
        {
            ShowMap(MapType.BigMap);
        }

        [Inspector]
        public void Clear()
        {
            ClearMap();
        }
        #endregion

        #region Private Member Function
        /// <summary>
        /// Clears first and resets stop so the new LoopNow keeps running; each coroutine waits a
        /// frame before drawing, so nowMapType is already updated by then.
        /// </summary>
        private void ShowMap(MapType mapType = MapType.SmallMap)
        {
            Debug.Log("saveBigMapZoom1");
            ClearMap();
            stop = false;

            if (mapType == MapType.SmallMap)
            {
                if (OnlineMaps.instance && nowMapType == MapType.BigMap)
                {
                    // Saved on the way from the big map to the small map and restored by DoShowBigMap.
                    saveBigMapZoom = OnlineMaps.instance.zoom;
                    Debug.Log("saveBigMapZoom = " + saveBigMapZoom);
                }
                StartCoroutine(DoShowSmallMap());
            }
            else if (mapType == MapType.BigMap)
            {
                Debug.Log("saveBigMapZoom3");
                StartCoroutine(DoShowBigMap());
            }

            nowMapType = mapType;
        }

        public void ClearMap()
        {
            // LoopNow exits at its next check of stop; the running one is also stopped here, as
            // ShowMap clears stop again before that check.
            stop = true;
            CoroutineMgr.Stop("GPSRoute_LoopNow");
            // Tooltip objects are destroyed before the markers that they follow are removed.
            foreach (var item in marker_tips)
            {
                Destroy(item.Value);
            }
            marker_tips.Clear();

            //标志物销毁
            foreach (OnlineMapsMarker item in markers)
            {
                item.OnClick -= OnMarkerClick;
            }

            markers.Clear();

            // Removes every marker, drawing element and 3D marker held by the managers, not just
            // those made here.
            OnlineMapsInteractiveElementManager<OnlineMapsMarkerManager, OnlineMapsMarker>.RemoveAllItems();
            OnlineMapsInteractiveElementManager<OnlineMapsDrawingElementManager, OnlineMapsDrawingElement>.RemoveAllItems();
            OnlineMapsInteractiveElementManager<OnlineMapsMarker3DManager, OnlineMapsMarker3D>.RemoveAllItems();

            // Destroys the object named Drawings together with its children.
            DeleteChild("Drawings");

            if (playerMarker != null) Destroy(playerMarker.instance);

            if (OnlineMaps.instance != null)
                OnlineMaps.instance.Redraw();
        }

        //初始化小地图
        IEnumerator DoShowSmallMap()
        {
            // The drawing waits one frame after ShowMap's ClearMap.
            yield return 0;
            Color col = new Color(30.0f / 255, 165.0f / 255, 255.0f / 255, 1);
            Color col_bg = new Color(9.0f / 255, 156.0f / 255, 255.0f / 255, 1);
            // Default blue pair; videoType 0 switches to the lighter pair.
            if (currentVideoType == 0)  //无人机
            {
                col = new Color(140.0f / 255, 216.0f / 255, 255.0f / 255, 1);
                col_bg = new Color(97.0f / 255, 191.0f / 255, 239.0f / 255, 1);
            }

            full_Line = new OnlineMapsDrawingLine(Vec3ToVec2(fullRoute), col, 1.3f);
            full_Line_bg = new OnlineMapsDrawingLine(Vec3ToVec2(fullRoute), col_bg, 1.7f);
            OnlineMapsDrawingElementManager.AddItem(full_Line_bg);//底部（背景）
            OnlineMapsDrawingElementManager.AddItem(full_Line);//中间
            // The 1-wide walked line is added last, over the 1.7-wide and 1.3-wide lines of the
            // full route.
            walk_Line = new OnlineMapsDrawingLine(Vec3ToVec2(walkRoute), col, 1f);//顶部
            OnlineMapsDrawingElementManager.AddItem(walk_Line);


            // The marker starts at the last walked point, so walkRoute must not be empty here; its
            // scale comes from the prefab's x scale.
            Vector2 pos = Vec3ToVec2(walkRoute[walkRoute.Count - 1]);
            playerMarker = OnlineMapsMarker3DManager.CreateItem(pos, prefab, prefab.transform.localScale.x);           //绘制定位点
            // Started under the same name that ClearMap stops.
            CoroutineMgr.Start("GPSRoute_LoopNow", LoopNow());

            for (int i = 0; i < routes.Count; i++)
            {
                //不绘制当前线路，保证线路绘制在最上层
                if (routes[i].videoID == currentVideoID)
                {
                    continue;
                }
                List<GPSData> dotTimes = routes[i].dotTimes;

                col = new Color(30.0f / 255, 165.0f / 255, 255.0f / 255, 1);
                col_bg = new Color(9.0f / 255, 156.0f / 255, 255.0f / 255, 1);
                if (routes[i].videoType == 0)  //无人机
                {
                    col = new Color(140.0f / 255, 216.0f / 255, 255.0f / 255, 1);
                    col_bg = new Color(97.0f / 255, 191.0f / 255, 239.0f / 255, 1);
                }
                // The 1.7-wide col_bg line is added first so the 1.3 line draws over it.
                var tmplinefg = new OnlineMapsDrawingLine(GPSDataToVec2(dotTimes), col, 1.3f);
                var tmplinebg = new OnlineMapsDrawingLine(GPSDataToVec2(dotTimes), col_bg, 1.7f);
                OnlineMapsDrawingElementManager.AddItem(tmplinebg);
                OnlineMapsDrawingElementManager.AddItem(tmplinefg);
            }

            // One more frame passes before the marker position is read and the view is moved to
            // it.
            yield return 0;
            double x, y;

            playerMarker.GetPosition(out x, out y);
            OnlineMaps.instance.SetPosition(x, y);
            if (m_LocateMarker != null)
            {
                if (m_LocateMarker.smooth)
                {
                    m_LocateMarker.SmoothMoveToMarker_Init(playerMarker);
                }
                else
                {
                    LocateMarker.FocusToMarker(playerMarker);
                }
            }
            else
            {
                LocateMarker.FocusToMarker(playerMarker);
            }
            // Recentres on all 3D markers at zoom 17, replacing the position set just above.
            GetComponent<LocateMarker>().CenterViewMarkers(17, true);
            if (OnlineMaps.instance != null)
                OnlineMaps.instance.Redraw();

        }

        IEnumerator DoShowBigMap()
        {
            yield return 0;
            // Unlike the small map, every route is drawn here, including the current one.
            for (int j = 0; j < routes.Count; j++)
            {
                List<GPSData> dotTimes = routes[j].dotTimes;

                Color col = new Color(30.0f / 255, 165.0f / 255, 255.0f / 255, 1);
                Color col_bg = new Color(9.0f / 255, 156.0f / 255, 255.0f / 255, 1);
                if (routes[j].videoType == 0)  //无人机
                {
                    col = new Color(140.0f / 255, 216.0f / 255, 255.0f / 255, 1);
                    col_bg = new Color(97.0f / 255, 191.0f / 255, 239.0f / 255, 1);
                }
                var tmplinefg = new OnlineMapsDrawingLine(GPSDataToVec2(dotTimes), col, 1.3f);
                var tmplinebg = new OnlineMapsDrawingLine(GPSDataToVec2(dotTimes), col_bg, 1.7f);
                OnlineMapsDrawingElementManager.AddItem(tmplinebg);
                OnlineMapsDrawingElementManager.AddItem(tmplinefg);
            }

            OnlineMapsMarker marker = null;
            for (int i = 0; i < scenePoints.Count; i++)
            {
                var s_Point = scenePoints[i];
                // geog_point[0] is used as x and geog_point[1] as y, the same order as route
                // points.
                double x = s_Point.geog_point[0];
                double y = s_Point.geog_point[1];
                marker = OnlineMapsMarkerManager.CreateItem(x, y, "id = " + s_Point.id);

                //显示点位信息
                CreateTip(marker, s_Point);
                // OnMarkerClick reads back video_id and video_time from this XML.
                OnlineMapsXML xml = new OnlineMapsXML("MarkerData");
                xml.Create("video_id", s_Point.video_info.video_id.ToString());
                xml.Create("video_time", s_Point.video_info.video_time);
                marker["data"] = xml;
                marker.OnClick += OnMarkerClick;
                markers.Add(marker);

            }
            GetComponent<GroupMarkerManager>().GroupMarkers(markers);

            yield return 0;
            // The player marker appears after the scenic markers and a frame later, at the last
            // walked point.
            Vector2 pos = Vec3ToVec2(walkRoute[walkRoute.Count - 1]);
            playerMarker = OnlineMapsMarker3DManager.CreateItem(pos, prefab, prefab.transform.localScale.x);
            CoroutineMgr.Start("GPSRoute_LoopNow", LoopNow());

            // Restores the zoom saved when leaving the big map, or 16 on the first show.
            GetComponent<LocateMarker>().CenterViewMarkers(saveBigMapZoom, true);

            if (OnlineMaps.instance != null)
                OnlineMaps.instance.Redraw();

            yield return 0;
            if (GameObject.Find("Markers"))
            {
                foreach (Material markerMat in GameObject.Find("Markers").GetComponent<Renderer>().materials)
                {
                    markerMat.renderQueue = 3300;
                }
            }
            // Sets tooltips for the current zoom and stores lastZoom, so Update does not repeat
            // this until the zoom changes.
            foreach (var item in marker_tips)
            {
                if (OnlineMaps.instance.zoom > 16)
                {
                    item.Value.GetComponent<Tooltips>().Show();
                }
                else
                {
                    item.Value.GetComponent<Tooltips>().Hide();
                }


            }
            lastZoom = OnlineMaps.instance.zoom;
        }

        public void CreateTip(OnlineMapsMarker marker, ScenicPoint sp)
        {
            // The tooltip starts hidden until the zoom is above 16; adding a marker that is
            // already a key throws.
            GameObject tip = GameObject.Instantiate(tooltipPrefab);
            tip.GetComponent<Tooltips>().SetTarget(marker, tooltipCanvas, tooltipParent, sp);
            marker_tips.Add(marker, tip);
            tip.GetComponent<Tooltips>().Hide();
        }

        private void OnMarkerClick(OnlineMapsMarkerBase marker)
        {
            // Only markers made by DoShowBigMap carry this XML.
            OnlineMapsXML xml = marker["data"] as OnlineMapsXML;
            if (xml == null)
            {
                Debug.Log("The marker does not contain XML.");
                return;
            }
            Debug.Log("video_id = " + xml.Get("video_id"));

            // long.Parse and float.Parse throw on non-numeric text; the joystick unlock is sent
            // before the seek request with [video id, time].
            object[] objs = new object[] { long.Parse(xml.Get("video_id")), float.Parse(xml.Get("video_time")) };
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
            MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoIDSeek", objs);
        }

        private IEnumerator LoopNow()
        {
            // Loop runs once before the first wait, so the marker moves at once and then every 0.6
            // seconds until stop is set.
            while (!stop)
            {
                Loop();
                yield return new WaitForSeconds(0.6f);
            }
        }

        private void Loop()
        {
            if (PlayerState.ForwardPlay)
                ForwardWalk();
            else
                BackwardWalk();
        }

        /// <summary>
        /// Example: times 0, 10, 20 and currentTime 15 walk 0 and 10, so i is 1 and then 2, and T =
        /// (15 - 10) / (20 - 10) = 0.5 gives the midpoint. Vector3.Lerp clamps T to 0..1, so before
        /// the first time the marker sits on the first point and past the last time on the last
        /// point.
        /// </summary>
        private void ForwardWalk()
        {
            walkRoute.Clear();
            int i = 0;
            for (int j = 0; j < fullRoute.Count; j++)
            {
                Vector3 P = fullRoute[j];
                if (P.z < currentTime)
                {
                    walkRoute.Add(P);
                    i = j;
                }
            }
            // Next point after the last walked one; the clamp keeps it on the last index, and
            // fullRoute[i - 1] needs at least two points.
            i++;
            //添加越层异常处理
            if (i > fullRoute.Count - 1)
            {
                i = fullRoute.Count - 1;
            }
            Vector3 startP = fullRoute[i - 1];
            Vector3 endP = fullRoute[i];
            float T = (currentTime - startP.z) / (endP.z - startP.z);
            currentPoint = Vector3.Lerp(startP, endP, T);
            walkRoute.Add(currentPoint);

            // The big map draws no walked line; walk_Line exists once a small map was shown.
            if (walk_Line != null) walk_Line.points = Vec3ToVec2(walkRoute);
            Vector2 pos = Vec3ToVec2(walkRoute[walkRoute.Count - 1]);
            playerMarker.SetPosition(pos.x, pos.y);
            // The heading is the vector from endP to currentPoint, with map y put on the z axis;
            // when the two coincide, the rotation is kept.
            Vector3 rotP = currentPoint - endP;
            rotP = new Vector3(rotP.x, 0, rotP.y).normalized;
            if (rotP != Vector3.zero)
            {
                playerMarker.rotation = Quaternion.LookRotation(rotP, Vector3.up);
            }
            if (OnlineMaps.instance != null) OnlineMaps.instance.Redraw();
        }

        private void BackwardWalk()
        {
            walkRoute.Clear();
            // Mirrors ForwardWalk from the end. Example: times 0, 10, 20 and currentTime 15 give
            // walked point 20, i = 1, start 20, end 10, T = (15 - 20) / (10 - 20) = 0.5.
            // Past the last timestamp nothing is walked and the marker stays at the last point.
            int i = fullRoute.Count - 1;
            for (int j = fullRoute.Count - 1; j >= 0; j--)
            {
                Vector3 P = fullRoute[j];
                // Scanning from the end, walkRoute runs from the last point back toward
                // currentPoint, and i ends as the first index at or after currentTime.
                if (P.z >= currentTime)
                {
                    walkRoute.Add(P);
                    i = j;
                }
            }
            i--;
            if (i < 0)
            {
                i = 0;
            }
            // fullRoute[i + 1] needs at least two points.
            Vector3 startP = fullRoute[i + 1];
            Vector3 endP = fullRoute[i];
            float T = (currentTime - startP.z) / (endP.z - startP.z);
            currentPoint = Vector3.Lerp(startP, endP, T);
            walkRoute.Add(currentPoint);

            if (walk_Line != null) walk_Line.points = Vec3ToVec2(walkRoute);
            Vector2 pos = Vec3ToVec2(walkRoute[walkRoute.Count - 1]);
            playerMarker.SetPosition(pos.x, pos.y);
            Vector3 rotP = currentPoint - endP;
            // Checks the x and y parts directly instead of normalizing; a zero heading leaves the
            // rotation unchanged.
            if (rotP.x != 0 || rotP.y != 0)
            {
                playerMarker.rotation = Quaternion.LookRotation(new Vector3(rotP.x, 0, rotP.y), Vector3.up);
            }

            OnlineMaps.instance.Redraw();
        }

        /// <summary>
        /// Uses Unity's implicit Vector3 to Vector2 conversion to drop z; a new list is returned,
        /// so walk_Line.points never shares walkRoute.
        /// </summary>
        private List<Vector2> Vec3ToVec2(List<Vector3> list)
        {
            List<Vector2> result = new List<Vector2>();
            foreach (Vector3 P in list)
            {
                result.Add(P);
            }
            return result;
        }
        private Vector2 Vec3ToVec2(Vector3 point)
        {
            Vector2 result = new Vector2(point.x, point.y);
            return result;
        }

        /// <summary>
        /// Narrows each double coordinate to float for the drawing line.
        /// </summary>
        private List<Vector2> GPSDataToVec2(List<GPSData> list)
        {
            List<Vector2> result = new List<Vector2>();
            foreach (GPSData gpsData in list)
            {
                result.Add(new Vector2((float)gpsData.x, (float)gpsData.y));
            }
            return result;
        }

        private Vector2 GPSDataToVec2(GPSData gpsData)
        {
            Vector2 result = new Vector2((float)gpsData.x, (float)gpsData.y);
            return result;
        }

        public void DeleteChild(string objName)
        {
            // GameObject.Find returns active objects only.
            GameObject go = GameObject.Find(objName);
            if (go == null)
            {
                return;
            }
            // GetComponentsInChildren includes the object's own Transform, so the object itself is
            // destroyed too; Destroy takes effect at the end of the frame.
            Transform[] delArray = go.GetComponentsInChildren<Transform>();
            if (delArray != null && delArray.Length > 0)
            {
                for (int i = 0; i < delArray.Length; i++)
                {
                    Destroy(delArray[i].gameObject);
                }
            }
        }
        #endregion

    }

}
