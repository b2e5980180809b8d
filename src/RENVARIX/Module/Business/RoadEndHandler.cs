/*
 * Tracks which scenic points of the entered area are still unvisited and shows them at the end of
 * the route. Register starts a download of the area's point list, which fills the static
 * scenicPointResponse and RemainScenicPointsList. Visits arrive one id at a time through a message
 * and build up in YetScenicPointsList. OpenRoadEndPanel subtracts the visited ids from the
 * remaining list and opens the end panel with what is left.
 */
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace RENVARIX.Module.Business
{
    public class RoadEndHandler : BaseModule
    {
      
        /// <summary>
        /// Static, so the last downloaded response can be reached without an instance. It stays
        /// null until the request callback runs.
        /// </summary>
        public static ScenicPointResponse scenicPointResponse;
      
        /// <summary>
        /// Holds ids from the download. OpenRoadEndPanel removes visited ids from this list in
        /// place, so removals carry over to later calls.
        /// </summary>
        private List<long> RemainScenicPointsList = new List<long>();

        /// <summary>
        /// Holds visited ids in arrival order. Duplicates are kept; a repeated id only adds a pass
        /// that finds nothing to remove.
        /// </summary>
        private List<long> YetScenicPointsList = new List<long>();

        public RoadEndHandler() { }
        public override void Register()
        {
            CoroutineMgr.Start(GetScenicAreaData());

            MsgCenter.RegisterMsg(this, "RoadEndHandle_AddYetScenicPoints", AddYetScenicPoints);
            MsgCenter.RegisterMsg(this, "RoadEndHandle_OpenRoadEndPanel", OpenRoadEndPanel);
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "RoadEndHandle_AddYetScenicPoints", AddYetScenicPoints);
            MsgCenter.UnRegisterMsg(this, "RoadEndHandle_OpenRoadEndPanel", OpenRoadEndPanel);
        }

        void AddYetScenicPoints(object obj)
        {
            // Convert.ToInt64 accepts a numeric or numeric-string payload, and a null payload
            // becomes 0.
            long scenicPointID = Convert.ToInt64(obj);
            YetScenicPointsList.Add(scenicPointID);

            Debug.Log("你刚游览完景点：" + scenicPointID + "现在已游览总数：" + YetScenicPointsList.Count);

        }
        public void OpenRoadEndPanel(object obj)
        {
            // Removes every visited id from the remaining list before showing it. The index steps
            // back after RemoveAt, so the item that moves into slot j is checked too. For
            // example, remaining [5,5] with visited 5 leaves [].
            for (int i = 0; i < YetScenicPointsList.Count; i++)
            {
                for (int j = 0; j < RemainScenicPointsList.Count; j++)
                {
                    if (RemainScenicPointsList[j] == YetScenicPointsList[i])
                    {

                        RemainScenicPointsList.RemoveAt(j);
                        j--;
               
                    }
                }
            }
            // The panel receives this same list instance, not a copy.
            Singleton<UIMgr>.Instance.Open("UIRoadEndPanel", RemainScenicPointsList, UILayer.Layer5);
        }

        IEnumerator GetScenicAreaData()
        {
            // Waits one physics step before reading enterScenicPara, which must be set by then.
            yield return new WaitForFixedUpdate();
            long ScenicAreaID = Singleton<DataProxy>.Instance.enterScenicPara.ScenicID;
            // Only page 1 with page_size 40 is requested, so at most the points on that page enter
            // RemainScenicPointsList.
            WebRequestHelper.Get("https://api.scenic.example/scenic/spots?page=1&page_size=40&resort_id=" + ScenicAreaID, b =>
            {
                string json = b.downloadHandler.text;

                scenicPointResponse = JsonConvert.DeserializeObject<ScenicPointResponse>(json);

                for (int i = 0; i < scenicPointResponse.list.Count; i++)
                {
                    RemainScenicPointsList.Add(scenicPointResponse.list[i].id);

                }
            });
          

        }

    }
}
