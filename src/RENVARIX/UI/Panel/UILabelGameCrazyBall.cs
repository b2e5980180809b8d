/*
 * A label pinned over a world point that launches the ball game. InitPanel reads a
 * TimelineEventDataGameEntry and pins the label at its local position when that position has
 * exactly three values. Play builds a GameBall/UnityGame message carrying the para from the last
 * message received from native, serializes it to JSON, records "EnterScenic" as the previous
 * scene, switches scene with that message, and then hides the main UI.
 */
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.Module.Business;
using RENVARIX.UI.Panel;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UILabelGameCrazyBall : UILableFollowGameObject
    {
        public Button btPlay;

        private TimelineEventDataGameEntry entryData;

        public override void InitPanel(object o)
        {
            // The as-cast gives null for any other argument type, and the next line then throws.
            entryData = o as TimelineEventDataGameEntry;
            // A missing position, or one that does not have exactly three values, leaves the label
            // unpinned.
            if (entryData.localPosition != null && entryData.localPosition.Length == 3)
            {
                Vector3 point = new Vector3()
                {
                    x = entryData.localPosition[0],
                    y = entryData.localPosition[1],
                    z = entryData.localPosition[2]
                };
                SetFollowPosition(point);
            }
        }

        void Start()
        {
            btPlay.onClick.AddListener(OnPlayClick);
        }

        void OnCloseClick()
        {
            Manager.Close("UILabelGameCrazyBall");
        }

        void OnPlayClick()
        {
            MsgBetweenUnityAndNative msg = new MsgBetweenUnityAndNative()
            {
                type1 = "GameBall",
                type2 = "UnityGame",
                para = Switcher.msgObjectFromNative.para
            };
            string jsonStr = JsonConvert.SerializeObject(msg);

            // The previous scene is recorded before the scene switch is requested.
            Singleton<DataProxy>.Instance.enterScenicPara.previousScene = "EnterScenic";
            Switcher.ChangeSceneAndAction(jsonStr, true);
            MsgCenter.Call(this, "GameObjectHandler_ShowAllMainUI", false);
        }



    }
}
