/*
 * Small floating mixed-video player. It plays one video of a TimelineEventDataMixVideo, and swipes
 * across dragArea step through the list. btMax hands the same data and index to
 * UIMaxPositionPlayer, and btClose ends playback. The static playerStateRestore and
 * dataMixVideos.reOpen together decide when state is saved. normalClose marks the hand-off to Max
 * so that OnDestroy leaves the state and player alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RENVARIX.Data.Timeline;
using RENVARIX.Core.Player;

namespace RENVARIX.UI.Panel
{
    public class UIMinMixedPlayer : UIBaseMixedPlayer
    {
        public Button btClose;
        public Button btMax;

        public GameObject dragArea;
        public GameObject indexGroup;

        // Static: kept across Max and back, so the state saved before the first open is restored.
        static PlayerStateRestore playerStateRestore;

        bool normalClose;


        public override void InitPanel(object o)
        {
            dataMixVideos = o as TimelineEventDataMixVideo;

            // The player is created even when o is not mix-video data.
            CreatePlayer("PositionVideoPlayer");

            // Saved only on an open from the label (reOpen); coming back from Max, BGM is already
            // off and the first save is kept.
            if (dataMixVideos == null || dataMixVideos.reOpen)
            {
                playerStateRestore = new PlayerStateRestore();
                playerStateRestore.SavePlayerState();
            }

            // Handlers are assigned with =, replacing any set earlier on the same listener.
            UEventListener.Get(dragArea).onBeginDrag = this.OnBeginDrag;
            UEventListener.Get(dragArea).onEndDrag = this.OnEndDrag;

            btClose.onClick.AddListener(OnBtCloseClick);

            btMax.onClick.AddListener(OnBtMaxClick);

            if (dataMixVideos == null)
            {
                Debug.Log("UI:视频打开失败");
                return;
            }

            TotalCount = dataMixVideos.data.Length;
            Index = dataMixVideos.curIndex;

            indexGroup.SetActive(TotalCount > 1);

            CheckPlayType();
        }

        /// <summary>
        /// Press position at drag start, compared in OnEndDrag.
        /// </summary>
        Vector2 dragBeginVector;

        private void OnBeginDrag(GameObject go, PointerEventData eventData)
        {
            dragBeginVector = eventData.position;
        }

        private void OnEndDrag(GameObject go, PointerEventData eventData)
        {
            // Only the horizontal part decides. More than 10 pixels to the right goes next;
            // anything else, including a short or vertical drag, goes previous. For example, dx 40
            // goes next and dx 5 goes previous. The video stops and reOpen is set before the index
            // changes.
            Vector2 dir = eventData.position - dragBeginVector;
            StopVideo();

            dataMixVideos.reOpen = true;

            if (dir.x > 10)
            {
                Debug.Log("向右");
                ChangeNext();
            }
            else
            {
                Debug.Log("向左");
                ChangePrevious();
            }
        }

        /// <summary>
        /// Both directions wrap. With 5 videos, previous maps 0 to 4 and 3 to 2, and next maps 4 to
        /// 0; adding TotalCount keeps the modulo non-negative. Each change replays through
        /// CheckPlayType.
        /// </summary>
        void ChangePrevious()
        {
            if (Index == 0)
            {
                Index = TotalCount - 1;
            }
            else
            {
                Index = (Index - 1 + TotalCount) % TotalCount;
            }
            CheckPlayType();
        }

        void ChangeNext()
        {
            Index = (Index + 1 + TotalCount) % TotalCount;
            CheckPlayType();
        }

        /// <summary>
        /// curIndex is reset to 0 and reOpen to true, so the next open from the label starts at the
        /// first video and saves the state again. The saved state is then restored and the player
        /// destroyed before the panel closes.
        /// </summary>
        void OnBtCloseClick()
        {
            dataMixVideos.reOpen = true;
            dataMixVideos.curIndex = 0;
            StopVideo();

            playerStateRestore.LoadPlayerState();

            DestroyPlayer();

            Manager.Close("UIMinMixedPlayer", true);
        }

        /// <summary>
        /// Restores the state and destroys the player on any destroy except after btMax. There
        /// normalClose is true, and the saved state is kept for the return from Max.
        /// </summary>
        private void OnDestroy()
        {
            if (!normalClose)
            {
                playerStateRestore.LoadPlayerState();

                DestroyPlayer();
            }
        }



        void OnBtMaxClick()
        {
            // Set before Close, so an OnDestroy that Close triggers sees it. reOpen false and
            // curIndex = Index let the Max player continue at the same video.
            normalClose = true;
            Manager.Close("UIMinMixedPlayer", true);

            dataMixVideos.reOpen = false;

            dataMixVideos.curIndex = Index;

            Debug.Log("minPlayerIndex:" + Index);

            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);

            Manager.Open("UIMaxPositionPlayer", dataMixVideos, UILayer.Layer5);
        }
    }
}
