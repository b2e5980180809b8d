/*
 * Base panel for a player that shows a list of pictures and videos. Videos go through an AVPro
 * MediaPlayer wrapped by an IMixedPlayer, and pictures through a MixedPicturePlayer child.
 * CreatePlayer instantiates a video player, or reuses one from the static openPlayers cache keyed
 * by prefab name, and routes its events to OnVideoEvent. CheckPlayType shows the dataMixVideos
 * entry at Index. Each frame, Update copies the video time into the labels and the slider, and
 * slider moves made by the user seek the video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using RENVARIX.Core.Player;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;

namespace RENVARIX.UI.Panel
{
    public class UIBaseMixedPlayer : BasePanel
    {

        /// <summary>
        /// Static, so a cached player outlives the panel and is shared by every panel that uses the
        /// same prefab name; only DestroyPlayer removes an entry.
        /// </summary>
        public static Dictionary<string, IMixedPlayer> openPlayers = new Dictionary<string, IMixedPlayer>();
        protected TimelineEventDataMixVideo dataMixVideos;
        public GameObject videoPanel;
        public GameObject picturePanel;
        public DisplayUGUI displayUGUI;
        public ToggleM tgPlay;
        public Slider sdTimeBar;
        public Text txtCurTime;
        public Text txtTotalTime;
        public Text txtCurIndex;
        public Text txtTotalCount;
        public Text txtTitle;

        private MediaPlayer mediaPlayer;
        public IMixedPlayer videoPlayer;
        private IMixedPlayer _picturePlayer;
        /// <summary>
        /// Looked up on first access, including inactive children, then cached.
        /// </summary>
        public IMixedPlayer picturePlayer
        {
            get
            {
                if (_picturePlayer == null)
                {
                    _picturePlayer = GetComponentInChildren<MixedPicturePlayer>(true);
                }
                return _picturePlayer;
            }
        }
        private int index;
        private int totalCount;

        protected int TotalCount
        {
            set
            {
                totalCount = value;
                txtTotalCount.text = totalCount.ToString();
            }
            get => totalCount;
        }

        /// <summary>
        /// Stored zero-based but shown one-based: index 0 shows "1".
        /// </summary>
        public int Index
        {
            get => index;
            set
            {
                index = value;
                txtCurIndex.text = (index + 1).ToString();
            }
        }

        /// <summary>
        /// Reads and writes dataMixVideos.reOpen, so dataMixVideos must be set first. CheckPlayType
        /// opens a video file only while this is true.
        /// </summary>
        public bool ReOpen
        {
            get => dataMixVideos.reOpen;
            set
            {
                dataMixVideos.reOpen = value;
            }
        }

        /// <summary>
        /// Overrides must call this base method, or the toggle and slider stay unwired.
        /// </summary>
        public virtual void Awake()
        {
            tgPlay.onValueChanged.AddListener(OnTgPlayClick);
            sdTimeBar.onValueChanged.AddListener(OnTimeBarChange);
        }
        
        protected string curPlayerName;

        /// <summary>
        /// A cached player serves one panel at a time, so the listener of the panel that used it
        /// before is replaced by this panel's OnVideoEvent.
        /// </summary>
        protected void CreatePlayer(string prefabName)
        {
            if (!openPlayers.ContainsKey(prefabName))
            {
                GameObject playerObject = Singleton<ResMgr>.Instance.InstanceGameObject(prefabName);
                videoPlayer = playerObject.GetComponent<IMixedPlayer>();
                openPlayers.Add(prefabName, videoPlayer);
            }
            else
            {
                videoPlayer = openPlayers[prefabName];
            }
            curPlayerName = prefabName;

            // The player must be a MixedAVVideoPlayer carrying a MediaPlayer, because its
            // component is reached through this cast.
            mediaPlayer = (videoPlayer as MixedAVVideoPlayer).gameObject.GetComponent<MediaPlayer>();
            displayUGUI.CurrentMediaPlayer = mediaPlayer;
            mediaPlayer.Events.RemoveAllListeners();
            mediaPlayer.Events.AddListener(OnVideoEvent);
        }

        /// <summary>
        /// Destroys the player this panel last created or fetched and drops it from the shared
        /// cache, so the next CreatePlayer with that prefab name builds a new one.
        /// </summary>
        protected void DestroyPlayer()
        {
            if (!openPlayers.ContainsKey(curPlayerName))
            {
                Debug.Log("要销毁的播放器不存在");
                return;
            }
            Destroy((openPlayers[curPlayerName] as MixedAVVideoPlayer).gameObject);
            openPlayers.Remove(curPlayerName);
        }

        /// <summary>
        /// Only FinishedPlaying leads to behaviour, through the virtual FinishedPlaying. Stalled
        /// and Unstalled are only logged, and the other events are ignored.
        /// </summary>
        protected void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.Stalled:
                    //缓冲
                    Debug.Log("MediaPlayerEvent.EventType.Stalled");
                    break;
                case MediaPlayerEvent.EventType.Unstalled:
                    //缓冲完成
                    Debug.Log("MediaPlayerEvent.EventType.Unstalled");
                    break;
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    //准备完成
                    break;
                case MediaPlayerEvent.EventType.Started:
                    //开始播放
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    //第一帧准备好
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    //一段视频播放完成事件
                    FinishedPlaying();
                    break;
            }
        }
        
        /// <summary>
        /// Empty here; overrides run whenever a video finishes.
        /// </summary>
        protected virtual void FinishedPlaying()
        {
            
        }

        /// <summary>
        /// Holds the value Update last wrote to the slider. That write also fires onValueChanged,
        /// and a matching value tells OnTimeBarChange that Update moved the bar, so no seek
        /// happens.
        /// </summary>
        private float setTimeBarValue;
        public void OnTimeBarChange(float t)
        {
            if (sdTimeBar.value != setTimeBarValue)//控制timebar引起视频跳转
            {
                // The slider value is a fraction of the duration: 0.25 of a 200-second video seeks
                // to 50 seconds.
                videoPlayer.Seek(sdTimeBar.value * videoPlayer.DurationTime);
            }
        }
        private void OnTgPlayClick(bool isOn)
        {
            if (isOn)
            {
                PlayVideo();
            }
            else
            {
                PauesVideo();
            }
        }
        
        public void OpenVideoFile(string path)
        {
            videoPlayer.OpenFile(path);
        }
        
        public void OpenPictureFile(string path)
        {
            picturePlayer.OpenFile(path);
        }

        public void PlayVideo()
        {
            videoPlayer.Play();
        }
        public void StopVideo()
        {
            if (videoPlayer!= null)
            {
                videoPlayer.Stop();
            }
        }
        public void ResumeVideo()
        {
            videoPlayer.Resume();
        }
        public void PauesVideo()
        {
            videoPlayer.Pause();
        }

        private void Update()
        {
            // TimeSpan.ToString gives "hh:mm:ss" and Substring(3) removes the hours part, so 75
            // seconds shows as "01:15".
            txtCurTime.text = TimeSpan.FromSeconds((int)videoPlayer.CurTime).ToString().Substring(3);
            txtTotalTime.text = TimeSpan.FromSeconds((int)videoPlayer.DurationTime).ToString().Substring(3);
            // Skips the fraction while the duration is still zero, which avoids dividing by zero.
            if (videoPlayer.DurationTime > 0)
            {
                setTimeBarValue = (videoPlayer.CurTime / videoPlayer.DurationTime);
                sdTimeBar.value = setTimeBarValue;
            }
        }

        /// <summary>
        /// A picture entry opens at once. A video entry opens only when reOpen is set; otherwise
        /// the player keeps what it already holds. The title is set for both types.
        /// </summary>
        public void CheckPlayType()
        {
            if (dataMixVideos.data[Index].type == MixPlayerSupportFileType.Picture)
            {
                videoPanel.SetActive(false);
                picturePanel.SetActive(true);
                OpenPictureFile(dataMixVideos.data[Index].img);
            }
            else if (dataMixVideos.data[Index].type == MixPlayerSupportFileType.Video)
            {
                videoPanel.SetActive(true);
                picturePanel.SetActive(false);
                if (dataMixVideos.reOpen)
                {
                    OpenVideoFile(dataMixVideos.data[Index].path);
                }
            }
            txtTitle.text = dataMixVideos.data[Index].name;
        }
    }
}
