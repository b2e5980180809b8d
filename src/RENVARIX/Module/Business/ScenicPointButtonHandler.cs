/*
 * Loads the entered area's scenic points into data and opens the default scenic point button
 * panel. Register clears data.ScenicPoints and data.ScenicPointInfos. A coroutine then waits one
 * second, subscribes to TLController.OnVideoSwitch and requests the point list. The callback
 * copies each point's id, name and video fields into ScenicPointInfos and opens the panel once.
 * Every later video switch reopens the panel until UnRegister unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using Newtonsoft.Json;

using UnityEngine.Networking;

using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class ScenicPointButtonHandler : BaseModule
    {
        public ScenicPointButtonHandler() { }

        public override void Register()
        {
            // Clears the points and infos left over from an earlier area before the new request
            // fills them.
            data.ScenicPoints.Clear();
            data.ScenicPointInfos.Clear();
            CoroutineMgr.Start(CheckData());
        }

        public override void UnRegister()
        {
            TLController.OnVideoSwitch -= OnVideoChangeAction;
        }


        IEnumerator CheckData()
        {
            // The one-second wait delays both the subscription and the request.
            yield return new UnityEngine.WaitForSeconds(1f);
            // UnRegister removes this handler.
            TLController.OnVideoSwitch += OnVideoChangeAction;
  
    
        
            long scenicID = data.enterScenicPara.ScenicID;

            WebRequestHelper.Get("https://api.scenic.example/scenic/spots?page=1&page_size=40&resort_id=" + scenicID, b =>
            {

                string json = b.downloadHandler.text;

             
                    ScenicPointResponse scenicPointResponse = JsonConvert.DeserializeObject<ScenicPointResponse>(json);
                    // An empty response leaves ScenicPoints as Register cleared it, so no infos
                    // are built. A response of 3 points yields 3 ScenicPointInfo entries.
                    if (scenicPointResponse.list.Count > 0)
                    {
                        data.ScenicPoints = scenicPointResponse.list;
                    }

                    UnityEngine.Debug.Log("UI:" + 
                        "景区中的景点数目:" + data.ScenicPoints.Count);

                    // ScenicPointInfos was cleared in Register, so this load fills it once.
                    for (int i = 0; i < data.ScenicPoints.Count; i++)
                    {
                        ScenicPointInfo scenicPointInfo = new ScenicPointInfo();
                        scenicPointInfo.id = data.ScenicPoints[i].id;
                        scenicPointInfo.name = data.ScenicPoints[i].name;
                        // Each point must carry video_info. A point without it throws here, and
                        // the rest of the callback, including opening the panel, does not run.
                        scenicPointInfo.video_id = data.ScenicPoints[i].video_info.video_id;
                        scenicPointInfo.video_time = data.ScenicPoints[i].video_info.video_time;
                        data.ScenicPointInfos.Add(scenicPointInfo);
                    }
             
                OnVideoChangeAction();
            });
        }

        void OnVideoChangeAction()
        {
            
            // Opens the panel on Layer2 with no panel data, after the first load and again on
            // every OnVideoSwitch.
            Singleton<UIMgr>.Instance.Open("UIButtonDefaultScenicPoint", null, UILayer.Layer2);

        }

    }
}
