/*
 * Lists the tour voice clips of the TourVoiceHandler module as instantiated rows and keeps their
 * play, pause and stop visuals in step with the handler. Opening the panel rebuilds the list once
 * the handler's purchase check finishes. Rows report taps through the
 * UIVoiceListPanel_PlaySelectVoice message, which either sends an unbought paid clip to the
 * payment panel or plays, pauses or resumes audio. The auto-play toggle mirrors the handler's
 * setting, and a global pause event resets the current row's visuals.
 */
using System;
using System.Collections.Generic;
using RENVARIX.Core;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;

namespace RENVARIX.UI.Panel
{
    public class UIVoiceListPanel : BasePanel
    {


        /// <summary>
        /// The row whose clip the handler is playing or holding paused; null until one is tapped or
        /// the rebuilt list matches the handler's current voice.
        /// </summary>
        ItemTourVoice currentItemTourVoice;

        public Toggle tgAutoPlay;
        private TourVoiceHandler handler;
        private Transform contentRoot;

        [SerializeField]
        public Transform ContentRoot;

        List<ItemTourVoice> currentItemTourVoiceList = new List<ItemTourVoice>();

        bool canShow = true;
        void Awake()
        {
            MsgCenter.RegisterMsg(this, "UIVoiceListPanel_PlaySelectVoice", PlaySelectVoice);
            handler = Singleton<ModuleMgr>.Instance.GetModule("TourVoiceHandler") as TourVoiceHandler;

            tgAutoPlay.onValueChanged.AddListener(OnAutoPlayStateChanged);

            GlobalEvent.AddListener("OnGuideVoicePause", OnVoiceFinished);

        }

        private void OnDestroy()
        {
            MsgCenter.UnRegisterMsg(this, "UIVoiceListPanel_PlaySelectVoice", PlaySelectVoice);
            GlobalEvent.RemoveListener("OnGuideVoicePause", OnVoiceFinished);

        }


        // 当语音播放完，切换状态
        private void OnVoiceFinished()
        {
            if (currentItemTourVoice != null)
            {
                currentItemTourVoice.UpdateToPauseState();
            }
        }


        private void OnEnable()
        {
            // Changing isOn here can fire onValueChanged, which only writes the same value back to
            // the handler.
            tgAutoPlay.isOn = handler.AutoPlayState;
        }


        void OnAutoPlayStateChanged(bool autoPlay)
        {
            handler.AutoPlayState = autoPlay;
        }

        void ClearItems()
        {
            // Destroy takes effect at the end of the frame, so old rows leave the list at once but
            // the hierarchy slightly later.
            currentItemTourVoiceList.Clear();
            foreach (Transform child in ContentRoot)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

        }

        public override void Open(object o, UILayer layer)
        {
            ShowVoiceList(o);
           
                base.Open(o, layer);
            Invoke("DelayFinished",1f);

            
        }

        void DelayFinished()
        {
            isAnimate = false;
        }

        public void BtClose()
        {

            ClosePanel("UIVoiceListPanel", true);
        }

        public void PlaySelectVoice(object itemTourVoice)
        {

            ItemTourVoice itemTourVoice1 = itemTourVoice as ItemTourVoice;


            // Mua sắm
            var itemData = itemTourVoice1.data;
            // A priced clip that has not been bought goes to the payment panel instead of playing;
            // First throws if no package id matches packageID.
            if (itemData.price > 0 && !itemData.hasBought)
            {
                // Show Mua sắm Panel: the pay prompt takes the row's package
                Manager.Open("UIEventItemPay", new object[] { 2, Singleton<RENVARIX.Data.DataProxy>.Instance.VoicePackageInfo.First(p => p.id.ToString() == itemData.packageID) }, UILayer.Layer5);
                // The list is hidden while the payment panel shows, and no voice state changes on
                // this path.
                this.gameObject.SetActive(false);
                return;
            }


            // Tapping the current row toggles pause and resume by the handler's playing flag;
            // tapping another stops the old row's visuals and plays the new clip. E.g. A playing,
            // tap A: pause; tap A again: resume; tap B: A shows stopped and B plays.
            if (currentItemTourVoice != null)
            {
                if (currentItemTourVoice.Equals(itemTourVoice1))
                {
                    if (handler.voiceIsPlaying)
                    {
                        Debug.Log("UI:Pause");
                        handler.PauseVoice();
                        itemTourVoice1.UpdateToPauseState();
                    }

                    else
                    {
                        Debug.Log("UI:Resume");
                        handler.ResumeVoice();
                        itemTourVoice1.UpdateToPlayState();
                    }

                }

                else
                {
                    currentItemTourVoice.UpdateToStopState();

                    handler.PlayVoice(itemTourVoice1.data);
                    itemTourVoice1.UpdateToPlayState();
                }
            }
            else
            {
                handler.PlayVoice(itemTourVoice1.data);
                itemTourVoice1.UpdateToPlayState();
            }

            currentItemTourVoice = itemTourVoice1;
        }

        void ShowVoiceList(object o)
        {
            // Tap đúp 2 lần sẽ bị show ra 2 lần
            if (!canShow)
                return;
            

            Debug.Log("UI:<color=red>点击ShowVoiceList</color>");

            // Tối ưu
            canShow = false;

            ClearItems();
            CoroutineMgr.Start(handler.CheckBought(() =>
            {
                Debug.Log("语音的数量:" + handler.currentVoiceList.Count);
                for (int i = 0; i < handler.currentVoiceList.Count; i++)
                {
                    // One row per clip from a prefab under the current UI path; each gets the
                    // handler's current voice and playing flag to pick its initial look.
                    GameObject go = UnityEngine.Object.Instantiate(Resources.Load("UI/" + origin.curPath + "/TourVoiceItem")) as GameObject;
                    go.transform.SetParent(ContentRoot, false);

                    var item = go.GetComponent<ItemTourVoice>();
                    currentItemTourVoiceList.Add(item);

                    item.Init(handler.currentVoice, handler.currentVoiceList[i], handler.voiceIsPlaying);

                }

                // Null when none of the new rows holds the handler's current voice.
                currentItemTourVoice = currentItemTourVoiceList.FirstOrDefault(p => p.data.Equals(handler.currentVoice));

                // tối ưu
                canShow = true;
            }));
        }
    }


}
