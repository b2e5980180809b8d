/*
 * Asks the user to buy a paid video or voice package. Open expects an object array whose first
 * element is a boxed int: 1 fills the panel from a VideoExtraInfo in the second element, and 2
 * fills it from a VoicePackageInfo. Each Show method stores its data and sets payType, and the
 * button handlers read both later. Pay closes the panel and sends the stored item in the pay
 * message that matches payType. Switch closes the panel and, for voice, opens the voice list.
 * Destroying the panel sets TLController.autoSwitchVideo back to true.
 */
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.UI;

namespace RENVARIX.UI.Panel
{
    public class UIEventItemPay : BasePanel
    {
        public Button btClose;
        public Button btPay;
        public Button btSwitch;

        public Text txtPanelTitle;
        public Text txtItemTitle;
        public Text txtItemTip;
        public Text txtPrice;
        public Text txtBtSwitch;

        private VoicePackageInfo curVoiceData;
        private VideoExtraInfo curVideoData;

        /// <summary>
        /// Defaults to Voice, so the handlers act on the voice data until one of the Show methods
        /// sets the type.
        /// </summary>
        private PayItemType payType = PayItemType.Voice;



        private void OnEnable()
        {
            // Listeners are removed before they are added, so enabling the panel again never
            // registers a handler twice.
            btPay.onClick.RemoveAllListeners();
            btPay.onClick.AddListener(OnPayButtonClick);

            btSwitch.onClick.RemoveAllListeners();
            btSwitch.onClick.AddListener(OnSwitchClick);
        }

        private void OnSwitchClick()
        {
            // The close happens before the switch, so for Video, and for any other type, closing
            // is the only effect.
            ClosePanel("UIEventItemPay");
            switch (payType)
            {
                case PayItemType.Voice:
                    ClosePanel("UIEventItemPay");
                    OpenPanel("UIVoiceListPanel");

                    break;
                case PayItemType.Video:
                    break;
                default:
                    break;
            }
        }

        private void OnPayButtonClick()
        {
            // The panel is closed before the pay message is sent, whatever the type.
            ClosePanel("UIEventItemPay");
            switch (payType)
            {
                case PayItemType.Voice:
                    MsgCenter.Call(this, "PayHandler_PayVoice", curVoiceData);
                    break;
                case PayItemType.Video:
                    MsgCenter.Call(this, "PayHandler_PayVideo", curVideoData);
                    break;
                default:
                    break;
            }
        }
        void OnDestroy()
        {
            TLController.autoSwitchVideo = true;
        }
        public override void Open(object o, UILayer layer)
        {
            // A non-array argument makes p null, and a first element that is not a boxed int makes
            // the unboxing cast throw. Any type other than 1 or 2 fills nothing but still opens
            // the base panel.
            object[] p = o as object[];
            int type = (int) p[0];
            if (type == 1)
            {
                ShowVideoPayPanel(p[1]);
            }
            else if (type == 2)
            {
                ShowVoicePayPanel(p[1]);
            }
            base.Open(o, layer);
        }

        public void ShowVideoPayPanel(object o)
        {
            this.curVideoData = (VideoExtraInfo) o;
            payType = PayItemType.Video;

            txtPanelTitle.text = "本视频是付费项目,请购买体验";
            txtBtSwitch.text = "看看其它的";
            txtItemTitle.text = Singleton<DataProxy>.Instance.enterScenicPara.ScenicName;

            txtItemTip.text = this.curVideoData.name;
            // "f2" gives two decimals; a price of 12.5 shows as "￥12.50".
            txtPrice.text = "￥" + curVideoData.price.ToString("f2");

            gameObject.SetActive(true);
        }

        public void ShowVoicePayPanel(object o)
        {
            this.curVoiceData = (VoicePackageInfo) o;
            payType = PayItemType.Voice;

            txtPanelTitle.text = "本语音是付费项目,请购买体验";
            txtBtSwitch.text = "换语音导游";
            txtItemTitle.text = this.curVoiceData.desp;
            // The package's amount is followed by a count label.
            txtItemTip.text = this.curVoiceData.amount + "个景点";
            txtPrice.text = "￥" + curVoiceData.price.ToString("f2");

            gameObject.SetActive(true);
        }

        public void BtClose()
        {
            ClosePanel("UIEventItemPay");
        }
    }

}
