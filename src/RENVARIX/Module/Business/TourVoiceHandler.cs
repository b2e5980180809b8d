/*
 * Turns the audio events of the current timeline point into playable voice items and tracks their
 * playback and purchase state. A "UIVoiceListPanel_SetCurrentEventVoiceData" message matches each
 * audio event against the voice packages by package id and item name, and the matches become
 * currentVoiceList. CheckBought then queries each entry not yet marked as bought, one request at a
 * time. Play, pause and resume pass on to SoundManager and keep voiceIsPlaying in step, while
 * SoundManager's finish event clears it and raises a global event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Core;
using RENVARIX.Core.Timeline.Event;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    /// <summary>
    /// 讲解导览 模块
    /// </summary>
    public class TourVoiceHandler : BaseModule
    {
        /// <summary>
        /// Set only by PlayVoice.
        /// </summary>
        public ItemVoiceInfo currentVoice=null;//当前正在播放的语音

        public List<ItemVoiceInfo> currentVoiceList = new List<ItemVoiceInfo>();
        /// <summary>
        /// Kept so ResetEventVoiceData can rebuild the list from the last received events.
        /// </summary>
        List<TimelineEventDataAudio> voiceData  = new List<TimelineEventDataAudio>();

        public bool voiceIsPlaying = false;
        /// <summary>
        /// Stored so UnRegister can remove the same delegate that Register added.
        /// </summary>
        private Action onVoiceFinished;


        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "UIVoiceListPanel_SetCurrentEventVoiceData", SetCurrentEventVoiceData);//详解界面获取数据
            CoroutineMgr.Start(InitData());

            #region 语音播报完成事件
            // The handler is kept so that UnRegister removes it.
            SoundManager.OnVoiceFinished += onVoiceFinished = () => {
                this.voiceIsPlaying = false;
                Debug.Log("UIVoiceListPanel_OnVoiceFinished");
                Core.GlobalEvent.Invoke("OnVoiceFinished");
            };
            #endregion
        }

        /// <summary>
        /// Waits one frame before reading the scenic ID.
        /// </summary>
        IEnumerator InitData() {
            yield return 0;
            Debug.Log("data.nativeMsg.ScenicID" + data.enterScenicPara.ScenicID);
        }

        #region 外部方法

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "UIVoiceListPanel_SetCurrentEventVoiceData", SetCurrentEventVoiceData);
            SoundManager.OnVoiceFinished -= onVoiceFinished;

        }

        #region 语音播放
        public void PlayVoice(ItemVoiceInfo d)
        {
            SoundManager.PlayVoice( d.url );

            currentVoice = d;
            voiceIsPlaying = true;
        }
        public void PauseVoice()
        {
            voiceIsPlaying = false;
            SoundManager.PauseVoice();
        }
        public void ResumeVoice() {
            voiceIsPlaying = true;
            SoundManager.ResumeVoice();
        }
        #endregion

        /// <summary>
        /// 匹配所有的当前点的语音包
        /// </summary>
        /// <param name="audios"></param>
        /// <returns></returns>
        List<ItemVoiceInfo> GetVoiceListFromAllPackage(List<TimelineEventDataAudio> audios) {
            // Adds one item for each audio event, package and entry where the package id equals
            // the event's id and the entry name equals its key, in audio order. A repeated event
            // yields repeated items. A payload that is not a List<TimelineEventDataAudio> arrives
            // as null, and its Count then throws.
            List<ItemVoiceInfo> newList = new List<ItemVoiceInfo>();
            List<VoicePackageInfo> pp = data.VoicePackageInfo;
            for (int i = 0; i < audios.Count; i++) {
                for (int j = 0; j < pp.Count; j++) {
                    for (int k = 0; k < pp[j].comms.Count; k++) {
                        ItemVoiceData iv = pp[j].comms[k];
                        if (pp[j].id.Equals(audios[i].id)) {
                            //当前包ID
                            if (iv.name.Equals(audios[i].key)) {
                                newList.Add(new ItemVoiceInfo() {
                                    packageID = pp[j].id.ToString(),//每个包ID都有区别
                                    voiceDesp = iv.comm_desp,//图片名一样 但 语音不一样
                                    url = iv.url,
                                    price = pp[j].price,
                                    amount = pp[j].amount,
                                    packageDesp = pp[j].desp,
                                    hasBought = false
                                }
                                );
                            }
                        }
                    }
                }
            }
            Debug.Log("UI:音频共:" + newList.Count);
            return newList;
        }
        public void SetCurrentEventVoiceData(object o) {
            voiceData = o as List<TimelineEventDataAudio>;
            Debug.Log("=========>设置语音包数据");
            currentVoiceList = GetVoiceListFromAllPackage(voiceData);
        }

        /// <summary>
        /// Rebuilding resets hasBought on every item.
        /// </summary>
        public void ResetEventVoiceData() {
            currentVoiceList = GetVoiceListFromAllPackage( voiceData );
        }

        #region 自动播放
        public bool AutoPlayState {
            // Stored as an int in PlayerPrefs: 0 reads as false and any other value as true; the
            // setter writes 1 or 0 and notifies the main panel.
            get { return PlayerPrefs.GetInt( "AutoPlayState", 0 )==0?false:true; }
            set {
                PlayerPrefs.SetInt( "AutoPlayState", value?1:0 );
                MsgCenter.Call( this, "UIMainPanel_SetVoiceButtonAutoPlayState", value );
            }
        }
        #endregion

        /// <summary>
        /// 检测语音包是否已经购买
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public IEnumerator CheckBought(System.Action action) {

            // Requests run one after another, since each one is awaited before the next item is
            // checked.
            for (int i = 0; i < currentVoiceList.Count; i++) {
                var voiceInfo = currentVoiceList[i];
                // The callback captures this per-iteration copy, because the for variable i is
                // shared across iterations.
                int j = i;
                if (voiceInfo.hasBought)
                    continue;

                Debug.Log( "packageID:==>" + voiceInfo.packageID );
                yield return WebRequestHelper._Get( "https://api.tourshop.example/order/goods?id=" + voiceInfo.packageID + "&goods_type=2", (a) => {//1是路线订单 2是语音包
                    PayResult tempResult = JsonConvert.DeserializeObject<PayResult>( a.downloadHandler.text );
                    Debug.Log( "packageID:==>" + a.downloadHandler.text );
                    // Only status 1 marks the package as bought; any other status leaves the flag
                    // as it was.
                    if (tempResult.status == 1) {
                        currentVoiceList[j].hasBought = true;
                        Debug.Log("UI:购买过");
                    } else {
                        Debug.Log("UI:未购买过语音包");
                    }
                } );
            }
            yield return 0;
            // Called once after every request has finished.
            action.Invoke();
        }


        #endregion
    }

}
