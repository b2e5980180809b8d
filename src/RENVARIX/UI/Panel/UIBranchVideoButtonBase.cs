/*
 * Provides a branch-choice button that floats over a world position in the video. Init looks up
 * the target video's extra info, then sets the name, the rewind tip and a heat percentage and
 * colour. It also wires a click that sends the target video ID to VideoSelector through MsgCenter.
 * LateUpdate keeps the button on the screen projection of wPos. For a paid video, a web request
 * checks whether it is bought and shows the price if not, and the AllPanel_HidePriceInfo message
 * replaces the price text with the bought label.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using RENVARIX.Core.Camera;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

namespace RENVARIX.UI.Panel
{
    public class UIBranchVideoButtonBase : BasePanel
    {
        public Text txtVideoName;
        public Text txtPrice;
        public Text txtPercent;
        public GameObject tipRewind;
        public Graphic hotColor;
        /// <summary>
        /// A negative targetVideoID marks a rewind branch: SwitchRewindTip receives targetVideoID
        /// &lt; 0, and lookups use the absolute value.
        /// </summary>
        private TimelineEventDataVideo evtData;
        public RectTransform self;
        public Camera cam;

        public Vector3 wPos;
        private bool updatePos;

        /// <summary>
        /// Does nothing here; the subclasses show or hide tipRewind.
        /// </summary>
        public virtual void SwitchRewindTip(bool flag)
        {
            
        }
        
        //设置更新位置
        public void LateUpdate()
        {
            if (!updatePos)
            {
                return;
            }
            // WorldToScreenPoint returns pixels plus depth; assigning the result to
            // anchoredPosition keeps x and y and drops the depth.
            self.anchoredPosition = cam.WorldToScreenPoint(wPos);
        }

        private void CaculateHotColor()
        {
            if (txtPercent != null)
            {
                // A hot of 0 is replaced by a random value between 80 and 90. For example, 85
                // becomes 0.85 and is shown as a percentage of 85.
                float hot = evtData.hot == 0?Random.Range(80f,90f):evtData.hot;//0 ~ 100
                hot /= 100f;

                if (hotColor != null)
                {
                    // Color.Lerp clamps t to 0..1. At 0.85, t is 0.5, which gives a colour halfway
                    // between blue and red; 0.5 gives t = -3, which clamps to pure blue.
                    hotColor.color = Color.Lerp(Color.blue, Color.red, (hot - .8f) / .1f);
                }
                txtPercent.text = hot.ToString("p0");
            }
        }
        public virtual void Init(TimelineEventDataVideo evtData)
        {
            this.evtData = evtData;
            self = transform.GetComponent<RectTransform>();
            var vExtra = Singleton<DataProxy>.Instance.GetVideoExtraInfoByVideoIDNative(Math.Abs(evtData.targetVideoID));
            // Fallback when no extra info exists: the name becomes "tempTest" and the position
            // (100, 200, 300). Only the parameter is replaced, so the field set above, which the
            // click and the heat use, still holds the passed data.
            if (vExtra == null)
            {
                vExtra = new VideoExtraInfo
                {
                    name = "tempTest"
                };
                evtData = new TimelineEventDataVideo();
                evtData.localPosition = new float[3];
                evtData.localPosition[0] = 100;
                evtData.localPosition[1] = 200;
                evtData.localPosition[2] = 300;
            }
            txtVideoName.text = vExtra.name;
            wPos = new Vector3(evtData.localPosition[0], evtData.localPosition[1], evtData.localPosition[2]);
            cam = TCameraController.Instance.Camera;
            updatePos = true;
            SwitchRewindTip(evtData.targetVideoID < 0);
            CaculateHotColor();
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Reads the field, so the click sends the ID of the data stored at the top of
                // Init.
                var tempID = this.evtData.targetVideoID;
                Debug.Log("UI:点路口切换按钮  跳转到视频:"+tempID);
                MsgCenter.Call(this,"VideoSelector_SelectVideoByVideoID",tempID);
            });
            // A price above 0.005 counts as paid. On this path the button is activated only inside
            // the response callback.
            if(vExtra.price>0.005f)
            {
                WebRequestHelper.Get("https://api.shop.example/order/goods?id=" + System.Math.Abs(vExtra.id) + "&goods_type=1", (a) =>
                {
                    var res = JsonConvert.DeserializeObject<PayResult>(a.downloadHandler.text);

                    // Status 1 means the video is bought, so the price badge stays hidden.
                    if (res.status == 1)
                    {
                        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>购买过这个视频!!!");
                    }
                    else if (txtPrice != null)
                    {
                        
                        txtPrice.text = "￥" + vExtra.price.ToString("f2");
                        // The price text's grandparent is the container that is shown.
                        txtPrice.transform.parent.parent.gameObject.SetActive(true);
                    
                    }
                    gameObject.SetActive(true);
                    
                });
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Changes only the text; the price container stays visible.
        /// </summary>
        public void HideBranchInfo(object o)
        {
            txtPrice.text = "已购买";
        }
        
        
        private void Start()
        {
            MsgCenter.RegisterMsg(this, "AllPanel_HidePriceInfo", HideBranchInfo);
        }

        private void OnDestroy()
        {
            MsgCenter.UnRegisterMsg(this, "AllPanel_HidePriceInfo", HideBranchInfo);
        }
    }
}
