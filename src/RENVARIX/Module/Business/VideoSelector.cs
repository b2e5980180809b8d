/*
 * Module that turns "select video" messages into timeline playback requests. Each message first
 * passes through CanSelectVideo, which rejects ID 0 and, after the first switch, allows at most
 * one switch every 2.5 seconds. It then passes through CheckVideoPayment, which plays free videos
 * at once and asks the order service about paid ones. Only when both pass does the callback hide
 * the voice title and send TimelineController_OpenPath or TimelineController_OpenSeek. Both
 * message handlers share the lastTime and firstEnter state.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class VideoSelector : BaseModule
    {
        public VideoSelector()
        {
        }
        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "VideoSelector_SelectVideoByVideoID", SelectVideoByVideoID);
            MsgCenter.RegisterMsg(this, "VideoSelector_SelectVideoByVideoIDSeek", SelectVideoByVideoIDSeek);
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "VideoSelector_SelectVideoByVideoID", SelectVideoByVideoID);
            MsgCenter.UnRegisterMsg(this, "VideoSelector_SelectVideoByVideoIDSeek", SelectVideoByVideoIDSeek);
        }

        /// <summary>
        /// Worked example: the first call passes without timing. A call at t=10 after one accepted
        /// at t=9 gives a span of 1, which is below 2.5, so it is rejected and lastTime stays 9. A
        /// call at t=12 gives a span of 3, passes, and sets lastTime to 12. Rejected calls never
        /// move lastTime.
        /// </summary>
        private bool CanSelectVideo(long videoID)
        {
            bool result;
            if (videoID == 0L)
            {
                Debug.Log("<color=red>ID为0,不切换!</color>");
                result = false;
            }
            else
            {
                float span = Time.time - this.lastTime;
                Debug.Log(string.Concat(new object[] { "UI:<color=red>视频切换Span:</color>", span, " videoID:", videoID }));
                if (this.firstEnter)
                {
                    this.firstEnter = false;
                }
                else
                {
                    if (span < 2.5f)
                    {
                        Debug.Log("UI:<color=red>视频切换间隔太短,不切换视频 !</color>");
                        result = false;
                        return result;
                    }
                }
                this.lastTime = Time.time;
                result = true;
            }
            return result;
        }

        private void CheckVideoPayment(long videoID, Action action)
        {
            // Metadata is looked up by the absolute ID, so a negative ID finds the same
            // VideoExtraInfo as its positive form. The signed ID is still what the callers pass on
            // to playback.
            long num = Math.Abs(videoID);
            EnterScenicPara enterScenicPara = Singleton<DataProxy>.Instance.enterScenicPara;
            VideoExtraInfo videoExtraInfoByVideoIDNative = Singleton<DataProxy>.Instance.GetVideoExtraInfoByVideoIDNative(num);
            // The threshold treats tiny prices as free; for example, 0.001 plays directly while
            // 0.01 triggers the order check.
            bool flag = videoExtraInfoByVideoIDNative.price > 0.005;
            if (flag)
            {
                // The reply arrives asynchronously, so the action runs later inside this callback.
                // The throttle timestamp has already been updated by the time it does.
                WebRequestHelper.Get("https://api.shop.example/order/goods?id=" + num + "&goods_type=1", delegate(UnityWebRequest webRequest)
                {
                    string text = webRequest.downloadHandler.text;
                    PayResult payResult = JsonConvert.DeserializeObject<PayResult>(text);
                    // Status 1 lets playback go ahead. Any other status unlocks the joystick and
                    // opens UIEventItemPay on layer 3 with 1 and this video's metadata.
                    bool flag2 = payResult.status == 1;
                    if (flag2)
                    {
                        action.Invoke();
                    }
                    else
                    {
                        MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
                        Singleton<UIMgr>.Instance.Open("UIEventItemPay", new object[]
                        {
                            1,
                            videoExtraInfoByVideoIDNative
                        }, UILayer.Layer3);
                    }
                });
            }
            else
            {
                action.Invoke();
            }
        }

        private void SelectVideoByVideoIDSeek(object obj)
        {
            // Expects an object[] holding a boxed long ID and a boxed float time. The unboxing
            // casts need exactly those types, so an int in the first slot throws
            // InvalidCastException.
            object[] array = obj as object[];
            long num = (long)array[0];
            float num2 = (float)array[1];
            bool flag = !this.CanSelectVideo(num);
            if (!flag)
            {
                this.CheckVideoPayment(num, delegate
                {
                    // Any exception from hiding the title is swallowed, so the seek request below
                    // is still sent.
                    try { MsgCenter.Call(this, "UIMainPanel_HideVoiceTitle", null); } catch { }

                    MsgCenter.Call(this, "TimelineController_OpenSeek", new object[]
                    {
                        num,
                        num2
                    });
                });
            }
        }

        private void SelectVideoByVideoID(object obj)
        {
            // The message argument must be a boxed long.
            long videoID = (long)obj;
            bool flag = !this.CanSelectVideo(videoID);
            if (!flag)
            {
                this.CheckVideoPayment(videoID, delegate
                {
                    // Any exception from hiding the title is swallowed, so the open-path request
                    // below is still sent.
                    try { MsgCenter.Call(this, "UIMainPanel_HideVoiceTitle", null); } catch { }

                    MsgCenter.Call(this, "TimelineController_OpenPath", videoID);
                });
            }
        }

        private float lastTime;
        private bool firstEnter = true;
    }
}
