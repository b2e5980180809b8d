/*
 * Full-size mixed-video player base. InitPanel takes a TimelineEventDataMixVideo and wires share
 * and mute. For more than one video it builds six PlayerListItem objects under the WrapContent,
 * then CheckPlayType plays the current index. Subclasses create the player and wire return before
 * calling this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RENVARIX.Data.Timeline;

namespace RENVARIX.UI.Panel
{
    public class UIMaxMixedPlayer : UIBaseMixedPlayer
    {

        public Button btShare;
        public Button btReturn;
        public Toggle tgMute;
        public GameObject playList;
        public Grid grid;
        public WrapContent wrap;

        private static UnityAction ru;

        private List<PlayerListItem> allItem = new List<PlayerListItem>();

        public override void InitPanel(object o)
        {
            // Share and mute are wired before the null check. With no data, TotalCount and Index
            // stay unset and CheckPlayType is not called.
            dataMixVideos = o as TimelineEventDataMixVideo;

            btShare.onClick.AddListener(() =>
            {
                Singleton<UIMgr>.Instance.Open("UIShareSelectPanel", null, UILayer.Layer5);
            });

            tgMute.onValueChanged.AddListener((bool b) =>
            {
                videoPlayer.SetMute(b);
            });

            if (dataMixVideos == null)
            {
                Debug.Log("UI:视频打开失败");
                return;
            }

            TotalCount = dataMixVideos.data.Length;
            Index = dataMixVideos.curIndex;

            InitList();
            CheckPlayType();
        }

        void InitList()
        {
            ToggleGroup group = wrap.GetComponent<ToggleGroup>();

            // The list appears only with two or more videos.
            playList.SetActive(TotalCount > 1);

            if (TotalCount <= 1)
                return;

            // Always six items, with realIndex wrapping by i % TotalCount. With 4 videos, items 0
            // to 5 show videos 0, 1, 2, 3, 0, 1; with 8 videos, only videos 0 to 5 get items.
            for (int i = 0; i < 6; i++)
            {
                GameObject go = Singleton<ResMgr>.Instance.InstanceGameObject("UI/PlayerListItem");
                go.transform.SetParent(wrap.transform);
                go.transform.localScale = Vector3.one;
                go.name = "PlayerListItem" + i;

                PlayerListItem item = go.GetComponent<PlayerListItem>();
                item.player = this;

                item.tgSelf.group = group;

                int realIndex = i % TotalCount;

                item.realIndexInEventDataList = realIndex;

                item.InitItem(dataMixVideos.data[realIndex]);

                allItem.Add(item);
            }
            // Index selects one of the six pooled items; a video past the sixth has no item to
            // select.
            if (Index < allItem.Count)
                allItem[Index].tgSelf.isOn = true;

            // Grid and wrap are marked dirty after the children are added, so they lay out the new
            // items.
            grid.SetDirty();

            wrap.OnValueChange = (item, index, realIndex) =>
            {
                int rid = index % TotalCount;
            };


            wrap.SetDirty();
        }
    }
}
