/*
 * Full-size player for a knowledge video. It saves the player state on open and restores it when
 * destroyed. Both the end of playback and the return button stop the video, set
 * dataMixVideos.reOpen and close the panel.
 */
using UnityEngine;
using RENVARIX.Core.Player;

namespace RENVARIX.UI.Panel
{
    public class UIMaxKnowledgePlayer : UIMaxMixedPlayer
    {
        PlayerStateRestore playerStateRestore;

        /// <summary>
        /// The state is saved and the player is created before base.InitPanel reads the data.
        /// </summary>
        public override void InitPanel(object o)
        {
            playerStateRestore = new PlayerStateRestore();

            playerStateRestore.SavePlayerState();

            btReturn.onClick.AddListener(OnBtReturnClick);

            CreatePlayer("KnowledgeVideoPlayer");

            base.InitPanel(o);
        }

        protected override void FinishedPlaying()
        {
            Manager.Close("UILableKnowledgeVideo", true);
            StopVideo();

            dataMixVideos.reOpen = true;
            Manager.Close("UIMaxKnowledgePlayer", true);
        }

        void OnBtReturnClick()
        {
            StopVideo();

            // base.InitPanel leaves dataMixVideos null when o is not a TimelineEventDataMixVideo.
            if (dataMixVideos != null)
                dataMixVideos.reOpen = true;

            Manager.Close("UIMaxKnowledgePlayer", true);
        }

        private void OnDestroy()
        {
            playerStateRestore.LoadPlayerState();

            DestroyPlayer();
        }
    }

}
