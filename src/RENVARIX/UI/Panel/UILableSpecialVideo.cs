/*
 * A label pinned over a world point for a special 360 video. InitPanel titles it from the first
 * data entry, pins it when the local position has three values, and loads that entry's thumbnail.
 * Play unlocks the joystick and opens the 360 player with the stored data.
 */
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.Data.Timeline;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UILableSpecialVideo : UILableFollowGameObject
    {
        public Button btPlay;

        public RawImage imgVideo;
        public Text txtTitle;

        TimelineEventDataMixVideo mixData;


        public override void InitPanel(object o)
        {
            // Any argument that is not a TimelineEventDataMixVideo becomes null, and reading
            // mixData.data then throws.
            TimelineEventDataMixVideo data = o as TimelineEventDataMixVideo;

            mixData = data;
            txtTitle.text = mixData.data[0].name;

            if (data.localPosition != null && data.localPosition.Length == 3)
            {
                Vector3 point = new Vector3()
                {
                    x = data.localPosition[0],
                    y = data.localPosition[1],
                    z = data.localPosition[2]
                };
                SetFollowPosition(point);
            }


            // The thumbnail loads after pinning and arrives through a callback.
            WebRequestHelper.GetTexture(mixData.data[0].img, (img) =>
             {
                 imgVideo.texture = img;
             });
        }

        void Start()
        {
            btPlay.onClick.AddListener(OnPlayClick);
        }

        void OnPlayClick()
        {
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
            Manager.Open("UISpecial360VideoPlayer", mixData);
        }
    }

}
