/*
 * Full-size player for position videos. Its return stores Index in dataMixVideos.curIndex with
 * reOpen set to false, closes itself and reopens UIMinMixedPlayer with the same data.
 */
using UnityEngine;
using RENVARIX.Core.Player;

namespace RENVARIX.UI.Panel
{
    public class UIMaxPositionPlayer : UIMaxMixedPlayer
    {
        public override void InitPanel(object o)
        {
            btReturn.onClick.AddListener(OnBtReturnClick);

            CreatePlayer("PositionVideoPlayer");

            base.InitPanel(o);
        }

        void OnBtReturnClick()
        {

            // With reOpen false, UIMinMixedPlayer keeps its first saved player state instead of
            // saving again.
            dataMixVideos.reOpen = false;

            dataMixVideos.curIndex = Index;

            Manager.Close("UIMaxPositionPlayer", true);

            Manager.Open("UIMinMixedPlayer", dataMixVideos, UILayer.Layer5);
        }
    }
}
