/*
 * End-of-route panel listing scenic points not yet visited. InitPanel takes a List<long> of ids.
 * For each id it instantiates a UnTourItem under Content and fills it from the matching
 * RoadEndHandler.scenicPointResponse entry; an empty list instead swaps Panel1 for Panel2. Exit
 * calls Switcher.ReturnToAndroid, and close turns TLController.autoSwitchVideo back on.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Core;
using RENVARIX.Module.Business;
using System.Collections.Generic;

namespace RENVARIX.UI.Panel
{
    public class UIRoadEndPanel : BasePanel
    {
        [SerializeField]
        private GameObject Panel1;
        [SerializeField]
        private GameObject Panel2;
        [SerializeField]
        private Transform Content;
        [SerializeField]
        private List<long> RemainScenicPointsList = new List<long>();

        public override void InitPanel(object o)
        {
            // o must be a List<long>. It replaces the serialized list rather than adding to it.
            RemainScenicPointsList = (List<long>)o;
            

            if (RemainScenicPointsList.Count > 0)
            {
                for (int i = 0; i < RemainScenicPointsList.Count; i++)
                {
                    Debug.Log("接收到未游景点ID:" + RemainScenicPointsList[i]);
                    // One item is created for every remaining id, even when no matching entry
                    // exists in RoadEndHandler.scenicPointResponse.list, in which case its fields stay unset.
                    GameObject itemObject = (GameObject)Instantiate(Resources.Load("UI/UnTourItem"), Content);
                    UnTourItem unTourItem = itemObject.GetComponent<UnTourItem>();
                    // The inner loop does not stop at a match, so if the response lists an id
                    // twice, the last entry wins.
                    for (int j = 0; j < RoadEndHandler.scenicPointResponse.list.Count; j++)
                    {

                        if (RemainScenicPointsList[i] == RoadEndHandler.scenicPointResponse.list[j].id)
                        {
                            unTourItem.sName = RoadEndHandler.scenicPointResponse.list[j].name;
                            unTourItem.sID = RoadEndHandler.scenicPointResponse.list[j].id;
                            unTourItem.sNameTex.text = unTourItem.sName;
                            unTourItem.videoID = RoadEndHandler.scenicPointResponse.list[j].video_info.video_id;
                            unTourItem.videoTime = RoadEndHandler.scenicPointResponse.list[j].video_info.video_time;                                                       
                        }                       
                    }                    
                }
            }
            else
            {
                Panel1.gameObject.SetActive(false);
                Panel2.gameObject.SetActive(true);
            }
        }

        public void OnExitBtnClick()
        {
            Switcher.ReturnToAndroid(null);
        }

        public void OnCloseBtnClick()
        {
            // Automatic video switching is turned back on before closing.
            TLController.autoSwitchVideo = true;
            ClosePanel("UIRoadEndPanel",true);
        }
    }
}
