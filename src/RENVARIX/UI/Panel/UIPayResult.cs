/*
 * Result panel that shows one child panel chosen by index, and closes itself on AllPanel_AutoHide
 * while enabled.
 */
using UnityEngine;

namespace RENVARIX.UI.Panel
{
    public class UIPayResult : BasePanel
    {
        public GameObject[] panel;

        public override void Open(object o, UILayer layer)
        {
            ShowPayResultPanel(o);
            base.Open(o, layer);
        }

        public void BtClose()
        {
            ClosePanel("UIPayResult",true);
        }

        /// <summary>
        /// o must be a boxed int from 0 to panel.Length - 1. For example, 1 with three panels hides
        /// 0 and 2 and shows 1. The panel itself is activated first so its child can show.
        /// </summary>
        public void ShowPayResultPanel(object o)
        {
            gameObject.SetActive(true);
            int para = (int)o;
            for (int i = 0; i < panel.Length; i++)
            {
                if (i != para)
                {
                    panel[i].SetActive(false);
                }
            }
            panel[para].gameObject.SetActive(true);
        }

        public void AutoHide(object o)
        {
            Manager.Close("UIPayResult",true);
        }
        /// <summary>
        /// Registered on enable and removed on disable, so auto-hide reaches the panel only while
        /// it is active.
        /// </summary>
        private void OnEnable()
        {
            MsgCenter.RegisterMsg(this, "AllPanel_AutoHide", AutoHide);
        }

        private void OnDisable()
        {
            MsgCenter.UnRegisterMsg(this, "AllPanel_AutoHide", AutoHide);
        }
    }
}
