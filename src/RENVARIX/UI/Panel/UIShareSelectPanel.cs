/*
 * Share-target chooser. Start builds a share link from the current scenic id and wires each
 * assigned button. A click closes this panel and passes the link with that button's own ShareType
 * to Switcher.Share.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Module.Business;

namespace RENVARIX.UI.Panel
{
    public class UIShareSelectPanel : BasePanel
    {
        public Button btWX;
        public Button btWXPYQ;
        public Button btQQ;
        public Button btWB;

        private string shareURL = string.Empty;

        void Start()
        {
            // Built once in Start from DataProxy's enterScenicPara.ScenicID.
            shareURL = "https://oss.example/scenic-share/index.html#/?id=" + Singleton<RENVARIX.Data.DataProxy>.Instance.enterScenicPara.ScenicID;

            // In Unity a Button tests false when it is unassigned or destroyed, so missing buttons
            // are skipped.
            if (btWX)
            {
                btWX.onClick.AddListener(() =>
                {
                    // The panel closes before the share request is made.
                    BtClose();
                    Switcher.Share(ShareType.wxSSShare, shareURL);
                });
            }
            if (btWXPYQ)
            {
                btWXPYQ.onClick.AddListener(() =>
                {
                    BtClose();
                    Switcher.Share(ShareType.wxSTShare, shareURL);
                });
            }
            if (btQQ)
            {
                btQQ.onClick.AddListener(() =>
                {
                    BtClose();
                    Switcher.Share(ShareType.qqShare, shareURL);
                });
            }
            if (btWB)
            {
                btWB.onClick.AddListener(() =>
                {
                    BtClose();
                    Switcher.Share(ShareType.wbShare, shareURL);
                });
            }
        }


        public void BtClose()
        {
            ClosePanel("UIShareSelectPanel", true);
        }
    }

}
