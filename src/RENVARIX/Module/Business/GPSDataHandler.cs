/*
 * Loads the GPS routes of the current scenic area and passes them to the map. Register starts a
 * coroutine that waits 1.5 seconds, subscribes to video switches and requests the area's GPS list.
 * The list callback starts ProcessAllGPSInfos, which instantiates the map prefab and downloads
 * each entry's point file in turn into data.RoutePoints. When every download is done, it sends the
 * routes, the scenic points and the current video id to the map. Later video switches re-send the
 * id. UnRegister removes the subscription and destroys the map.
 */
using Animancer;
using InfinityCode.OnlineMapsExamples;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Core;
using RENVARIX.Data;

namespace RENVARIX.Module.Business
{
    public class GPSDataHandler : BaseModule
    {
        /// <summary>
        /// Map instance created in ProcessAllGPSInfos. UnRegister destroys it only if it is set.
        /// </summary>
        public GameObject MapObject;
        public GPSDataHandler()
        {
        }

        public override void Register()
        {
            CoroutineMgr.Start(InitGpsData());
        }

        public override void UnRegister()
        {
            TLController.OnVideoSwitch -= OnVideoSwitchAction;
            if (MapObject) Object.Destroy(MapObject);
        }

        private void OnVideoSwitchAction()
        {
            // Exceptions from the map message are discarded here, so they do not propagate into
            // TLController's switch event.
            try
            {
                MsgCenter.Call(this, "GPSRoute_ChangeVideoID", TLController.currentVideoID);
            }
            catch
            {
               
            }
        }

        private IEnumerator InitGpsData()
        {
            yield return new WaitForSeconds(1.5f);
           
            TLController.OnVideoSwitch += OnVideoSwitchAction;
            WebRequestHelper.Get($"https://api.tour-service.example/scenic/resort/gps?resort_id={data.enterScenicPara.ScenicID}", res =>
            {
                string json = res.downloadHandler.text;
                // A failed parse is only logged. ProcessAllGPSInfos still starts and works on
                // whatever GPSInfos holds.
                try
                {
                    data.GPSInfos = JsonConvert.DeserializeObject<List<GPSInfos>>(json);
                    Debug.Log("GPS路径的数目:" + data.GPSInfos.Count);
                }
                catch
                {
                    Debug.Log("GPS数据没有读到.....");
                }
                CoroutineMgr.Start(ProcessAllGPSInfos());
            });
        }

        private IEnumerator ProcessAllGPSInfos()
        {
            // Cleared first, so running this again does not add each route twice.
            data.RoutePoints.Clear();
            GameObject map = Object.Instantiate(Resources.Load<GameObject>("MapUI"));
            MapObject = map;
            TLController.gpsRoute = map.GetComponentInChildren<GPSRoute>();
            TLController.gpsRoute.Clear();
            for (int i = 0; i < data.GPSInfos.Count; i++)
            {
                string gpsUrl = data.GPSInfos[i].gps_path;
                long gpsID = data.GPSInfos[i].video_id;
                // The default-path flag is kept as 1 or 0 in RoutePoint.videoType.
                int defaultPath = data.GPSInfos[i].is_default_path ? 1 : 0;
                // Entries with no point-file URL are skipped and produce no route.
                if (string.IsNullOrEmpty(gpsUrl)) continue;
                // Each download is awaited before the next one starts, so RoutePoints follows
                // GPSInfos order. For example, with three entries where the second URL is empty,
                // RoutePoints holds the first and third in that order.
                yield return WebRequestHelper._Get(gpsUrl, b =>
                {
                    string json = b.downloadHandler.text;
                    List<GPSData> gpsData = JsonConvert.DeserializeObject<List<GPSData>>(json);
                    RoutePoint point = new RoutePoint()
                    {
                        dotTimes = gpsData,
                        videoID = gpsID,
                        videoType = defaultPath
                    };
                    data.RoutePoints.Add(point);
                });
            }
            // The map messages are sent only after every download has been awaited.
            Debug.Log("GPS数据处理完成后数目:" + data.RoutePoints.Count);
            MsgCenter.Call(this, "GPSRoute_InitMap", data.RoutePoints);
            MsgCenter.Call(this, "GPSRoute_InitScenicPoint", data.ScenicPoints);
            MsgCenter.Call(this, "GPSRoute_ChangeVideoID", TLController.currentVideoID);
        }


    }
}
