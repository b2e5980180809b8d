/*
 * Handles paying for a video or a voice package. Each pay message records the item type and goods
 * id, requests a payment order and passes the answer to HandlePay. HandlePay stores the payment
 * string and order number, opens the result panel, loads the string into the web view and starts a
 * repeating timer named CheckResult. Each tick calls CheckPayResult, which asks the order service
 * whether the goods were bought. Success stops the timer and sends a task message with the order
 * number. After four failed answers the timer stops and the panel is opened with 1. The cur fields
 * track one purchase at a time, so a new pay message overwrites the one being checked.
 */
using Animancer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;
using RENVARIX.UI.Panel;

namespace RENVARIX.Module.Business
{
    public class PayHandler : BaseModule
    {
        private UniWebView webView;

        private string curPayUrl;
        private VoicePackageInfo curPayVoiceInfo;
        private VideoExtraInfo curPayVideoInfo;
        private string curPayGoodsID;
        private string cur_order_no;
        private int curRepeatTimes;
        private PayItemType payType = PayItemType.Video;
        /// <summary>
        /// Used both as the timer's repeat argument and as the number of failed answers that ends
        /// polling.
        /// </summary>
        int totalRepeatTimes = 4;

        public PayHandler()
        {
        }

        /// <summary>
        /// Found by type in the scene on first use and cached. It stays null if the scene has none.
        /// </summary>
        private UniWebView WebView
        {
            get
            {
                if (webView == null)
                {
                    webView = Object.FindObjectOfType<UniWebView>();
                }
                return webView;
            }
        }

        /// <summary>
        /// 支付视频
        /// </summary>
        /// <param name="o"></param>
        private void OnPayVideo(object o)
        {
            payType = PayItemType.Video;
            // A direct cast, so the payload must be a VideoExtraInfo.
            curPayVideoInfo = (VideoExtraInfo)o;
            curPayGoodsID = curPayVideoInfo.id.ToString();
            WebRequestHelper.Get($"https://api.tour-service.example/pay?goods_id={curPayGoodsID}&area_id=1&YGJ_SetVideoTime=1", a =>
            {
                HandlePay(a.downloadHandler.text);
            });
        }

        /// <summary>
        /// 支付语音
        /// </summary>
        private void OnPayVoice(object o)
        {
            payType = PayItemType.Voice;
            curPayVoiceInfo = o as VoicePackageInfo;
            curPayGoodsID = curPayVoiceInfo.id.ToString();
            Debug.Log("curPayVoiceInfo.packageID:" + curPayVoiceInfo.id);
            WebRequestHelper.Get($"https://api.tour-service.example/pay?goods_id={curPayGoodsID}&area_id=1&YGJ_SetVideoTime=1", a =>
            {
                HandlePay(a.downloadHandler.text);
            });
        }

        private void HandlePay(string enjson)
        {
            Debug.Log("CallPayMSG:=========>" + enjson);
            // Parsed with JsonUtility, which maps JSON keys onto GoPayData's serialized fields by
            // name.
            GoPayData data = JsonUtility.FromJson<GoPayData>(enjson);
            curPayUrl = data.alipay_str;
            cur_order_no = data.order_no;
            Singleton<UIMgr>.Instance.Open("UIPayResult", 0, UILayer.Layer5);
            WebView.gameObject.SetActive(true);
            WebView.Load(curPayUrl);
            WebView.gameObject.SetActive(false);// 这个的作用是隐藏支付宝的界面,以免卡住屏幕  
            // Reset before polling so that failures from a previous purchase do not count.
            curRepeatTimes = 0;
            // CheckPayResult stops this timer by the same name, CheckResult.
            Singleton<ZalraZo.Tools.TimeMgr>.Instance.Start("CheckResult", 1.5f, totalRepeatTimes, () =>
            {
                CheckPayResult();
            });
        }

        private void CheckPayResult()
        {
            // Goods type 1 is video and 2 is voice, the same code GuideVoiceHandler uses in its
            // purchase check.
            string goodType = payType == PayItemType.Video ? "1" : "2";
            WebRequestHelper.Get($"https://api.tour-service.example/order/goods?id={curPayGoodsID}&goods_type={goodType}", a =>
            {
                string enjson = a.downloadHandler.text;
                var result = JsonConvert.DeserializeObject<PayResult>(enjson);
                if (result.status == 1)
                {
                    Debug.Log("UI:回调结果:成功");
                    Singleton<UIMgr>.Instance.Open("UIPayResult", 2, UILayer.Layer5);
                    try
                    {
                        // A failure in the panel message is discarded, so the timer stop and task
                        // message below still run.
                        MsgCenter.Call(this, "AllPanel_HidePriceInfo", 0);
                    }
                    catch
                    {

                    }
                    Singleton<ZalraZo.Tools.TimeMgr>.Instance.Stop("CheckResult");
                    if (payType == PayItemType.Video)
                    {
                        // The order number from HandlePay is parsed as a long. Which task message
                        // goes out depends on the type set by the last pay call.
                        MsgCenter.Call(this, "UserTaskModule_TaskBuyVideoPanoramic", long.Parse(cur_order_no));
                    }
                    else if (payType == PayItemType.Voice)
                    {
                        MsgCenter.Call(this, "UserTaskModule_TaskBuyVoice", long.Parse(cur_order_no));
                    }
                }
                else
                {
                    Debug.Log("UI:回调结果:失败");
                    // With totalRepeatTimes at 4, the fourth failed answer resets the counter,
                    // opens the result panel with 1 and stops the timer.
                    curRepeatTimes++;
                    if (curRepeatTimes >= totalRepeatTimes)
                    {
                        curRepeatTimes = 0;
                        Singleton<UIMgr>.Instance.Open("UIPayResult", 1, UILayer.Layer5);
                        Singleton<ZalraZo.Tools.TimeMgr>.Instance.Stop("CheckResult");
                    }
                }
            });
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "PayHandler_PayVoice", OnPayVoice);
            MsgCenter.UnRegisterMsg(this, "PayHandler_PayVideo", OnPayVideo);
        }

        public override void Register()
        {
            // The web view, if one is found, starts hidden.
            if (WebView != null)
            {
                WebView.gameObject.SetActive(false);
            }
            MsgCenter.RegisterMsg(this, "PayHandler_PayVoice", OnPayVoice);
            MsgCenter.RegisterMsg(this, "PayHandler_PayVideo", OnPayVideo);
        }
    }
}
