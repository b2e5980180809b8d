/*
 * A label pinned over a world point for one mixed video. InitPanel titles it from the entry at
 * data.curIndex, passing a length limit of 6 to GetMaxLengthString, and pins it when the local
 * position has three values. Play unlocks the joystick and opens the mini mixed player with the
 * whole data, not just that entry.
 */
using RENVARIX.Core;
using RENVARIX.Data.Timeline;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UILablePositionVideo : UILableFollowGameObject
    {
        public Button btPlay;
        public Text txtTitle;

        TimelineEventDataMixVideo mixData;


        public override void InitPanel(object o)
        {
            TimelineEventDataMixVideo data = o as TimelineEventDataMixVideo;

            int curIndex = data.curIndex;
            // curIndex must be a valid index into data, or this line throws.
            txtTitle.text = UnityExtern.GetMaxLengthString(data.data[curIndex].name, 6);
            mixData = data;

            if (data.localPosition!=null && data.localPosition.Length==3)
            {
                Vector3 point=new Vector3()
                {
                    x=data.localPosition[0],
                    y=data.localPosition[1],
                    z=data.localPosition[2]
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
            Manager.Close("UILablePositionVideo");
        }

        void OnPlayClick()
        {
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
            // The unlock is sent before the player opens.
            Manager.Open("UIMinMixedPlayer", mixData);
        }

    }

}
