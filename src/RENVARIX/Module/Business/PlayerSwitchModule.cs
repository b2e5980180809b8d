/*
 * On registration, instantiates one of two player prefabs chosen by the UseYYPlayer preference. It
 * stores the instance on the scene's TLController and caches the instance's IVideoPlayer component
 * there.
 */
using UnityEngine;
using RENVARIX.Core;

namespace RENVARIX.Module.Business
{
    public class PlayerSwitchModule : BaseModule
    {
        public PlayerSwitchModule()
        {
        }

        public void InitPlayer()
        {
            // Needs a TLController already in the scene. GameObjectLoader.AddComponents adds one
            // to its host object.
            TLController timelineCompoment = Object.FindObjectOfType<TLController>();
            if (UseYYPlayer)// YYPlayer
            {
                timelineCompoment.player = Singleton<ResMgr>.Instance.InstanceGameObject("AVProPlayer_All");
                Debug.Log("UI:当前播放器：YYPlayer");
            }
            else // DDPlayer
            {
                timelineCompoment.player = Singleton<ResMgr>.Instance.InstanceGameObject("Video_DDPlayer");
                Debug.Log("UI:当前播放器：DDPlayer");
            }
            timelineCompoment.videoPlayer = timelineCompoment.player.GetComponent<Assets.Script.VideoPlayer.IVideoPlayer>();
        }

        public override void Register()
        {
            InitPlayer();
        }

        public override void UnRegister()
        {
        }

        /// <summary>
        /// 播放器开关,默认为true;
        /// </summary>
        public bool UseYYPlayer
        {
            get
            {
                // A missing key reads as 1, so YYPlayer is the default. Setting the value only
                // writes the preference, so it takes effect the next time InitPlayer runs.
                return PlayerPrefs.GetInt("UseYYPlayer", 1) == 0 ? false : true;
            }

            set
            {
                PlayerPrefs.SetInt("UseYYPlayer", value ? 1 : 0);
                Debug.Log("UseYYPlayer=" + UseYYPlayer);
            }
        }
    }
}
