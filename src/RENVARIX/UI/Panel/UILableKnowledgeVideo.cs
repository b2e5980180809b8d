/*
 * Offers a knowledge video. InitPanel shows the title and thumbnail of the first entry in a
 * TimelineEventDataMixVideo and keeps the data. Play sends the joystick unlock message and opens
 * the full knowledge player with that same data, and close shuts this panel.
 */
using RENVARIX.Core;
using RENVARIX.Data.Timeline;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UILableKnowledgeVideo : BasePanel
    {
        public Button btPlay;
        public Button btClose;

        public RawImage imgVideo;
        public Text txtTitle;

        TimelineEventDataMixVideo mixData;


        public override void InitPanel(object o)
        {
            TimelineEventDataMixVideo data = o as TimelineEventDataMixVideo;

            // Only the first entry is used, so an empty data list throws here.
            txtTitle.text = data.data[0].name;
            mixData = data;
            // The thumbnail arrives through a callback, after the title has been set.
            WebRequestHelper.GetTexture(data.data[0].img, (img) =>
            {
                imgVideo.texture = img;
            });
        }

        void Start()
        {
            btClose.onClick.AddListener(OnCloseClick);
            btPlay.onClick.AddListener(OnPlayClick);
        }

        void OnCloseClick()
        {
            Manager.Close("UILableKnowledgeVideo");
        }

        void OnPlayClick()
        {
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
            Manager.Open("UIMaxKnowledgePlayer", mixData);
        }

    }

}
