/*
 * Shows a button that leads to the scenic point tied to the video now playing. Open hands off to
 * ShowScenicPointButton, which finds the point in DataProxy's ScenicPoints whose id equals
 * TLController.curVideoInfo.scene_point_id. With no match the button is hidden and left without a
 * click handler. With a match it loads the point's image, labels the button with the point's name,
 * and makes a click send a select-and-seek message carrying the point's video id and time.
 */
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI.Panel;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UIButtonDefaultScenicPoint : BasePanel
    {
        public Text txtScenicPointName;
        public RawImage rawImg;
        public Button btSwitchScenicPoint;

        private void OnEnable()
        {
           
        }

        private void OnDisable()
        {
          
        }

        public override void Open(object o, UILayer layer)
        {
            base.Open(o, layer);
            ShowScenicPointButton(o);
        }

        private void OnMapChange(bool big)
        {
            Vector2 pos = Vector2.zero;
            if (big)
            {
                if (origin.IsLandscape)
                {
                }
            }
            else
            {
                if (origin.IsLandscape)
                {
                }
            }
            gameObject.GetComponent<RectTransform>().anchoredPosition = pos;
        }

        /// <summary>
        /// Only the landscape case moves the button, to y 227; in portrait the anchored position is
        /// left as it already was.
        /// </summary>
        private void SetPositionWithOrigin(bool landscape)
        {
            if (landscape)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0,227);
            }
        }


        public void ShowScenicPointButton(object o)
        {
            // The empty catch swallows any exception from the lookup or the setup, so the button
            // keeps whatever state it had reached when the exception was thrown.
            try
            {
                long scenicPointID = TLController.curVideoInfo.scene_point_id;

                Debug.Log("UI:scenicPointID " + scenicPointID);
                ScenicPoint point = Singleton<DataProxy>.Instance.ScenicPoints.FirstOrDefault(p => p.id == scenicPointID);
                gameObject.SetActive(point != null);
                SetPositionWithOrigin(origin.IsLandscape);
                // Listeners are cleared before the null check, so a hidden button keeps no handler
                // from an earlier video and repeated calls never stack handlers.
                btSwitchScenicPoint.onClick.RemoveAllListeners();
                if (point == null)
                {
                    return;
                }
                // The id and time are copied into locals, so the click handler sends the values
                // read at this moment.
                long vid = point.video_info.video_id;
                float vtime = point.video_info.video_time;
                // The texture arrives through a callback, so the image can appear after the label
                // has been set.
                WebRequestHelper.GetTexture(point.img_1x1, (p) => { rawImg.texture = p; });
                txtScenicPointName.text = "前往 " + point.name;
                btSwitchScenicPoint.onClick.AddListener(() =>
                {
                    MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoIDSeek", vid, vtime);
                });
            }
            catch
            {
            }
        }
    }

}
