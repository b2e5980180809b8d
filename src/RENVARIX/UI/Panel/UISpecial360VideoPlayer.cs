/*
 * Panel that plays a single 360 video from timeline event data. InitPanel saves and silences the
 * sound state, instantiates the SpecialVideoPlayer prefab, subscribes to its MediaPlayer events,
 * wires the buttons and opens the first entry of the event data. Reaching the end of the video or
 * pressing return stops playback, marks the event for reopening and closes the panel; OnDestroy
 * then restores the sound state and destroys the instantiated player.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using RENVARIX.Core.Player;
using RenderHeads.Media.AVProVideo;
using RENVARIX.Data.Timeline;
using DG.Tweening;

namespace RENVARIX.UI.Panel
{
    public class UISpecial360VideoPlayer : BasePanel
    {
        PlayerStateRestore playerStateRestore;

        public Button btShare;
        public Button btReturn;
        public Text txtCurTime;
        public Text txtTotalTime;
        public GameObject videoPanel;
        public ToggleM tgPlay;
        public Text txtTitle;
        protected TimelineEventDataMixVideo dataMixVideos;


        MediaPlayer videoPlayer;
        GameObject playerObj;

        public UISpecial360VideoPlayer()
        {

        }

        void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    break;
                // Looping is switched off once playback starts so the video can end, letting the
                // FinishedPlaying case below close the panel.
                case MediaPlayerEvent.EventType.Started:
                    Debug.Log("SetLooping False");
                    videoPlayer.Control.SetLooping(false);
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    Debug.Log("FinishedPlaying");
                    OnBtReturnClick();
                    break;
            }
        }

        public override void InitPanel(object o)
        {
            // 保存当前状态
            playerStateRestore = new PlayerStateRestore();
            // Saved before the video player exists, so the restore in OnDestroy brings back
            // whatever was audible before the panel opened.
            playerStateRestore.SavePlayerState();

            //  INSTANCE VIDEO PLAYER
            playerObj = Singleton<ResMgr>.Instance.InstanceGameObject("SpecialVideoPlayer");
            // The true argument includes inactive children, so the MediaPlayer is found even if
            // its object starts disabled.
            videoPlayer = playerObj.GetComponentInChildren<MediaPlayer>(true);
            videoPlayer.Events.AddListener((MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode) => OnVideoEvent(mp, et, errorCode));

            dataMixVideos = o as TimelineEventDataMixVideo;

            btReturn.onClick.AddListener(OnBtReturnClick);
            btShare.onClick.AddListener(delegate
            {
                Singleton<UIMgr>.Instance.Open("UIShareSelectPanel", null, UILayer.Layer5);
            });

            // With no event data the buttons stay wired but no video is opened; return then still
            // closes the panel.
            if (dataMixVideos == null)
            {
                Debug.Log("UI:视频打开失败");
                return;
            }
            // Only the first entry is played and titled, so data must hold at least one entry.
            OpenVideoFile(dataMixVideos.data[0].path);

            txtTitle.text = dataMixVideos.data[0].name;
        }

        void OnBtReturnClick()
        {
            // Return only closes the panel for SpecialVideo events or without event data. For any
            // other type the click does nothing.
            if (dataMixVideos == null || dataMixVideos.eventType == PlayerTimelineEventType.SpecialVideo)
            {
                StopVideo();
                if (dataMixVideos != null)
                    dataMixVideos.reOpen = true;
                Manager.Close("UISpecial360VideoPlayer", true);
            }
        }

        // 是否重新开始状态
        public bool ReOpen
        {
            get
            {
                // Reads the event data directly, so it needs InitPanel to have received event
                // data.
                return dataMixVideos.reOpen;
            }
            set
            {
                dataMixVideos.reOpen = value;
            }
        }

        void OnTgPlayClick(bool isOn)
        {
            if (isOn)
            {
                videoPlayer.Control.Play();
            }
            else
            {
                videoPlayer.Control.Pause();
            }
        }

        public void OpenVideoFile(string path)
        {
            videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
        }


        private void OnDestroy()
        {
            // Restore Player State
            playerStateRestore.LoadPlayerState();
            
            // Destroys the player object instantiated in InitPanel together with this panel.
            UnityEngine.Object.Destroy(playerObj);
        }

        public void StopVideo()
        {
            // Guards calls made before InitPanel has found the MediaPlayer.
            if (videoPlayer != null)
            {
                videoPlayer.Control.Stop();
            }
        }
    }
}
