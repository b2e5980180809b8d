/*
 * Manages guide voice playback for the current scenic area. Register loads the area's voice
 * packages and registers two messages. One message plays a chosen voice. The other receives a
 * timeline event's audio list: the first key names a voice, which is searched in the packages,
 * checked for purchase when priced, and played if auto-play is on. The CurrentVoice and
 * CurrentPackage setters raise their change events only when the new value differs. The playing
 * and paused flags follow PlayVoice, PauseVoice, ResumeVoice and the sound manager's finished
 * callback.
 */
using Animancer;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.UI;
using RENVARIX.UI.Panel;
namespace RENVARIX.Module.Business
{
    /// <summary>
    /// 导游语音处理
    /// </summary>
    public class GuideVoiceHandler : BaseModule
    {
        public event Action<ItemVoiceData> OnCurrentVoiceChanged;
        public event Action<VoicePackageInfo> OnCurrentPackageChanged;

        private VoicePackageInfo currentPackage;
        public VoicePackageInfo CurrentPackage
        {
            get
            {
                return currentPackage;
            }

            set
            {
                if (currentPackage != value)
                {
                    currentPackage = value;
                    if (OnCurrentPackageChanged != null) OnCurrentPackageChanged(currentPackage);
                }
            }
        }

        private ItemVoiceData currentVoice;
        public ItemVoiceData CurrentVoice
        {
            get
            {
                return currentVoice;
            }

            set
            {
                if (currentVoice != value)
                {
                    currentVoice = value;
                    if (OnCurrentVoiceChanged != null) OnCurrentVoiceChanged(currentVoice);
                }
            }
        }

        /// <summary>
        /// Filled by the voice request in InitData. GetCanPlayVoiceFromPackage waits while it is
        /// empty.
        /// </summary>
        public List<VoicePackageInfo> currentPackageList = new List<VoicePackageInfo>();
        public string CurrentVoiceID = string.Empty;

        public bool voiceIsPlaying;
        // Set by PauseVoice, cleared by PlayVoice and ResumeVoice: a paused voice can be resumed.
        public bool voicePaused;
        /// <summary>
        /// Last audio list received by SetCurrentEventVoiceData. Each call replaces it instead of
        /// merging.
        /// </summary>
        private List<TimelineEventDataAudio> voiceData = new List<TimelineEventDataAudio>();
        private Action onVoiceFinished;

        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "GuideVoiceHandler_PlaySelectPackage", PlaySelectVoice);
            MsgCenter.RegisterMsg(this, "GuideVoiceHandler_SetCurrentEventVoiceData", SetCurrentEventVoiceData);
            InitData();
            // The handler is kept so that UnRegister removes it.
            Assets.Script.SoundManager.OnVoiceFinished += onVoiceFinished = () =>
            {
                // On finish the playing flag is cleared but voicePaused is left unchanged, then
                // OnGuideVoicePause is broadcast.
                voiceIsPlaying = false;
                GlobalEvent.Invoke("OnGuideVoicePause");
            };
        }

        private void InitData()
        {
            WebRequestHelper.Get($"https://api.tour-service.example/scenic/resort/voices?resort_id={data.enterScenicPara.ScenicID}", res =>
            {
                string json = res.downloadHandler.text;
                data.VoicePackageInfo = JsonConvert.DeserializeObject<List<VoicePackageInfo>>(json);
                // Both fields refer to the same list object, so later changes to one are seen
                // through the other.
                currentPackageList = data.VoicePackageInfo;
                Debug.Log("语音包数目:" + data.VoicePackageInfo.Count);
            });
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "GuideVoiceHandler_SetCurrentEventVoiceData", SetCurrentEventVoiceData);
            MsgCenter.UnRegisterMsg(this, "GuideVoiceHandler_PlaySelectPackage", PlaySelectVoice);
            Assets.Script.SoundManager.OnVoiceFinished -= onVoiceFinished;
        }

        private void PlaySelectVoice(object obj)
        {
            ItemVoiceData voice = obj as ItemVoiceData;
            PlayVoice(voice);
        }

        /// <summary>
        /// Playback starts before state changes. CurrentVoice is reassigned only when d is not
        /// Equal to it, so replaying the same voice raises no voice-change event. The package is
        /// looked up again on every call, and its event fires only if the package differs.
        /// </summary>
        public void PlayVoice(ItemVoiceData d)
        {
            Assets.Script.SoundManager.PlayVoice(d.url);

            if (CurrentVoice == null || !CurrentVoice.Equals(d))
            {
                CurrentVoice = d;
                Debug.Log("切换播放的语音");
            }
            CurrentPackage = GetVoiceInPackage(currentVoice);
            voiceIsPlaying = true;
            voicePaused = false;
        }

        public void ResumeVoice()
        {
            Assets.Script.SoundManager.ResumeVoice();
            voiceIsPlaying = true;
            voicePaused = false;
        }

        public void PauseVoice()
        {
            voiceIsPlaying = false;
            voicePaused = true;
            Assets.Script.SoundManager.PauseVoice();
        }

        /// <summary>
        /// Returns the first package, in list order, whose comms contains an element Equal to
        /// voice, or null if none does.
        /// </summary>
        private VoicePackageInfo GetVoiceInPackage(ItemVoiceData voice)
        {
            for (int i = 0; i < currentPackageList.Count; i++)
            {
                var findVoice = currentPackageList[i].comms.FirstOrDefault(p => p.Equals(voice));
                if (findVoice != null)
                {
                    return currentPackageList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取语音包里的第一个语音
        /// </summary>
        /// <param name="info"></param>
        /// <returns>包里的第一个语音,数量为0时返回null</returns>
        public ItemVoiceData GetFirstVoiceFromPackage(VoicePackageInfo info)
        {
            // The check uses the amount field, not the length of comms.
            if (info.amount <= 0)
            {
                return null;
            }

            return info.comms[0];
        }

        /// <summary>
        /// 获取包里指定名称的语音
        /// </summary>
        /// <param name="name"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ItemVoiceData GetVoiceByNameFromPackage(string name, VoicePackageInfo info)
        {
            // Falls back to the package's first voice, which is itself null when amount is 0 or
            // less.
            var voice = info.comms.FirstOrDefault(p => p.name.Equals(name));
            if (voice == null)
            {
                voice = GetFirstVoiceFromPackage(info);
            }
            return voice;
        }
        /// <summary>
        /// Entry point for timeline audio events. It stores the list, takes the first entry's key
        /// as the voice name and starts the search with AutoPlayVoice as its result handler. A null
        /// or empty list, or an empty key, stops here.
        /// </summary>
        public void SetCurrentEventVoiceData(object o)
        {
            voiceData = o as List<TimelineEventDataAudio>;
            Debug.Log("=========>设置语音包数据");
            string voiceID = GetVoiceIDFromEventData(voiceData);
            if (String.IsNullOrEmpty(voiceID)) return;
            CoroutineMgr.Start(GetCanPlayVoiceFromPackage(voiceID, AutoPlayVoice)); 
        }

        private string GetVoiceIDFromEventData(List<TimelineEventDataAudio> audios)
        {
            var packages = data.VoicePackageInfo;
            // Only the first audio entry counts. A null or empty list gives null.
            if (audios == null || audios.Count < 1) return null;
            return audios[0].key;
        }

        private IEnumerator GetCanPlayVoiceFromPackage(string voiceID, Action<ItemVoiceData> playVoice)
        {
            List<ItemVoiceData> canPlayVoice = new List<ItemVoiceData>();
            // Waits frame by frame until InitData's request has filled the package list, since a
            // timeline event can arrive first.
            while (currentPackageList.Count == 0)
            {
                yield return 0;
                Debug.Log("等待读取语音包数据");
            }
            for (int i = 0; i < currentPackageList.Count; i++)
            {
                // Voices are matched by name against the event key, and packages are tried in list
                // order.
                var voice = currentPackageList[i].comms.FirstOrDefault(v => v.name.Equals(voiceID));
                if (voice == null) continue;
                int finalI = i;
                
                // Prices below 0.005 count as free, so the voice is taken at once without a
                // purchase check. A price of exactly 0.005 goes to CheckHasBoughtOrFree, which
                // also treats it as free, because only prices above 0.005 query the order service.
                if (currentPackageList[i].price < 0.005)
                {
                    canPlayVoice.Add(voice);
                    CurrentVoice = voice;
                    break;
                }
                // For a paid package the check is awaited, and a positive result adds the voice.
                // For example, if paid package A (not bought) and free package B both hold the
                // voice, A's check fails, the loop continues, and B's voice is chosen.
                yield return CheckHasBoughtOrFree(currentPackageList[finalI].id, PayItemType.Voice, res =>
                {
                    if (res) { canPlayVoice.Add(voice); CurrentVoice = voice; }
                });

                if (canPlayVoice.Count >= 1) break;
            }
            // No playable match was found, so playVoice is not called.
            if (canPlayVoice.Count == 0) { Debug.Log("没找到有效语音"); yield break; }

            CurrentVoice = canPlayVoice[0];
            playVoice(CurrentVoice);
        }

        private void AutoPlayVoice(ItemVoiceData voice)
        {
            // With auto-play off, the voice found is not played, although the search has already
            // assigned CurrentVoice.
            if (AutoPlayState)
            {
                if (voice != null)
                {
                    Debug.Log("UI:找到免费语音,播放");
                    PlayVoice(voice);
                }
                else
                {
                    // A null voice pauses any playing voice and clears the field directly. This
                    // bypasses the setter, so no change event fires.
                    if (voiceIsPlaying) { PauseVoice(); currentVoice = null; }
                }
            }
        }

        public bool AutoPlayState
        {
            get
            {
                // Stored as an int in PlayerPrefs. A missing key means off.
                return PlayerPrefs.GetInt("AutoPlayState", 0) == 0 ? false : true;
            }

            set
            {
                PlayerPrefs.SetInt("AutoPlayState", value ? 1 : 0);

                // Setting the value also tells the main panel to update its voice button.
                MsgCenter.Call(this, "UIMainPanel_SetVoiceButtonAutoPlayState", value);
            }
        }

        /// <summary>
        /// Reports through doResult instead of a return value, after waiting one frame. A voice
        /// package priced above 0.005 asks the order service and passes true only when status is 1.
        /// A cheaper package passes true without a request.
        /// </summary>
        public IEnumerator CheckHasBoughtOrFree(long goodsID, PayItemType payType, Action<bool> doResult)
        {
            yield return 0;
            if (payType == PayItemType.Voice)
            {
                 
                var voicePackage = currentPackageList.FirstOrDefault(p => p.id == goodsID);
                if (voicePackage.price > 0.005)
                {
                    // Goods type 2 is voice, matching PayHandler.CheckPayResult. The request is
                    // awaited, so the caller's yield ends after doResult has run.
                    yield return WebRequestHelper._Get($"https://api.tour-service.example/order/goods?id={goodsID}&goods_type=2", a =>
                    {

                        string enjson = a.downloadHandler.text;
                        var result = JsonConvert.DeserializeObject<PayResult>(enjson);
                        if (result.status == 1)
                        {
                            doResult(true);
                        }
                        else
                        {
                            doResult(false);
                        }

                    });
                }
                else
                {
                    doResult(true);
                }
            }
            else if (payType == PayItemType.Video)
            {

            }
        }
    }

   
}
