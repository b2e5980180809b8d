/*
 * Lists guide voice packages and the voices in the current package, and shares its selection state
 * with the GuideVoiceHandler module fetched in Awake. Open builds one item per package, taken from
 * the argument or from the handler's list. If the handler has no current package, Open picks the
 * first free one, marks its item, lists its voices in the centring scroll view, and scrolls to the
 * handler's current voice or its first voice. Messages let other code set the selected item or
 * redraw the voice list, and global pause and play events toggle the VoiceState indicator. Open
 * writes CurrentPackage and CurrentVoice on the handler, so the package must be settled before
 * voices are listed and selected.
 */
using System.Collections.Generic;
using System.Linq;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace RENVARIX.UI.Panel
{
    public class UIGuideVoicePanel : BasePanel
    {
        public Transform PackageItemContentRoot;

        public UICenterOnChildS uiCenterScrollView;

        public GameObject VoiceState;

        /// <summary>
        /// Holds the items built by the last ShowPackageList, in list order, and is cleared
        /// together with the children in ClearItems.
        /// </summary>
        private List<ItemGuideVoicePackage> currentItemGuideVoicePackageList = new List<ItemGuideVoicePackage>();

        /// <summary>
        /// The item treated as selected; ShowPackageList, Open or the SetCurrentPackageItem message
        /// set it, and the pause handler reads it.
        /// </summary>
        private ItemGuideVoicePackage currentItemGuideVoicePackage;

        private GuideVoiceHandler handler;
        void Awake()
        {
            handler = (Singleton<ModuleMgr>.Instance.GetModule("GuideVoiceHandler") as GuideVoiceHandler);
            // Global listeners are added here and removed in OnDestroy.
            GlobalEvent.AddListener("OnGuideVoicePause", OnGuideVoicePause);
            GlobalEvent.AddListener("OnGuideVoicePlay", OnGuideVoicePlay);
            MsgCenter.RegisterMsg(this, "UIGuideVoicePanel_SetCurrentPackageItem", SetCurrentPackageItem);
            MsgCenter.RegisterMsg(this, "UIGuideVoicePanel_ShowVoiceList", ShowVoiceList);

        }
        void OnDestroy()
        {
            MsgCenter.UnRegisterMsg(this, "UIGuideVoicePanel_SetCurrentPackageItem", SetCurrentPackageItem);
            MsgCenter.UnRegisterMsg(this, "UIGuideVoicePanel_ShowVoiceList", ShowVoiceList);
            GlobalEvent.RemoveListener("OnGuideVoicePause", OnGuideVoicePause);
            GlobalEvent.RemoveListener("OnGuideVoicePlay", OnGuideVoicePlay);
        }

        /// <summary>
        /// The message argument is ignored, and a null CurrentPackage makes ShowPackageVoiceList
        /// throw when it reads comms.
        /// </summary>
        private void ShowVoiceList(object o)
        {
            ShowPackageVoiceList(handler.CurrentPackage);
        }
        public void SetCurrentPackageItem(object itemVoicePackage)
        {
            // The as-cast means any argument that is not an ItemGuideVoicePackage clears the
            // selection to null.
            this.currentItemGuideVoicePackage = itemVoicePackage as ItemGuideVoicePackage;
        }

        private void OnGuideVoicePause()
        {
            // With no selected item, a pause leaves VoiceState shown.
            if (currentItemGuideVoicePackage != null)
            {
                currentItemGuideVoicePackage.SetTgPauseState();
                VoiceState.SetActive(false);
            }
        }

        private void OnGuideVoicePlay()
        {
            VoiceState.SetActive(true);
        }

        private void ClearItems()
        {
            currentItemGuideVoicePackageList.Clear();
            // Unity's Destroy takes effect only after the current frame, so the old children still
            // sit under the root while the new items are added.
            foreach (Transform child in PackageItemContentRoot)
            {
                Destroy(child.gameObject);
            }

        }

        public override void Open(object o, UILayer layer)
        {

            // A null argument, or one that is not a list of packages, falls back to the handler's
            // current list.
            List<VoicePackageInfo> packageList = o as List<VoicePackageInfo>;
            if (packageList == null)
                packageList = handler.currentPackageList;

            ShowPackageList(packageList);

            if (handler.CurrentPackage == null)
            {
                // The free package is chosen only when the handler has none, so an existing choice
                // is kept even if it is absent from this list.
                handler.CurrentPackage = GetFreePackageToShow(packageList);
            }

            if (handler.CurrentPackage != null)
            {
                // A current package outside the list just built has no item to select; its
                // voices are still listed.
                this.currentItemGuideVoicePackage = GetItemPackageByData(handler.CurrentPackage);
                if (currentItemGuideVoicePackage != null)
                    currentItemGuideVoicePackage.tgPackageItem.isOn = true;
                ShowPackageVoiceList(handler.CurrentPackage);
                // Selection runs after the voices are listed, so the scroll view already has pages
                // to move to.
                SelectVoiceInList();
            }


            base.Open(o, layer);
            // isAnimate is cleared one second after opening by DelayFinished.
            Invoke("DelayFinished", 1f);
        }

        /// <summary>
        /// A price below 0.005 counts as free: 0.001 qualifies, 0.01 does not. The first free
        /// package in list order wins, and a null list or one with no free package returns null.
        /// </summary>
        private VoicePackageInfo GetFreePackageToShow(List<VoicePackageInfo> list)
        {
            for (int i = 0; list != null && i < list.Count; i++)
            {
                if (list[i].price < 0.005f)
                    return list[i];
            }
            return null;
        }
        void DelayFinished()
        {
            isAnimate = false;
        }
        public void BtClose()
        {
            ClosePanel("UIGuideVoicePanel");
        }

        /// <summary>
        /// true makes the item root's parent 900 high and false makes it 280; the width stays 1080
        /// in both cases.
        /// </summary>
        public void ChangeViewHeight(bool flag)
        {
            if (flag)
            {
                this.PackageItemContentRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 900);
            }
            else
            {
                this.PackageItemContentRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 280);
            }
        }

        /// <summary>
        /// Matching uses Equals on the package data and returns the first match, or null when there
        /// is none.
        /// </summary>
        private ItemGuideVoicePackage GetItemPackageByData(VoicePackageInfo data)
        {
            for (int i = 0; i < currentItemGuideVoicePackageList.Count; i++)
            {
                if (currentItemGuideVoicePackageList[i].voicePackageData.Equals(data))
                {
                    return currentItemGuideVoicePackageList[i];
                }
            }
            return null;
        }


        /// <summary>
        /// canShow blocks a nested rebuild while one is running; a null packageList shows no
        /// packages.
        /// </summary>
        private bool canShow = true;
        private void ShowPackageList(List<VoicePackageInfo> packageList)
        {
            if (!canShow)
            {
                return;
            }
            Debug.Log("UI:<color=red>ShowPackageList</color>");
            canShow = false;
            ClearItems();
            if (packageList == null)
            {
                canShow = true;
                return;
            }
            Debug.Log("语音的数量:" + packageList.Count);
            for (int i = 0; i < packageList.Count; i++)
            {
                // The prefab path includes origin.curPath, so the item prefab is loaded from the
                // folder for the current layout.
                GameObject itemObject = Manager.AddUI("UI/" + origin.curPath + "/ItemGuideVoicePackage", PackageItemContentRoot);
                ItemGuideVoicePackage item = itemObject.GetComponent<ItemGuideVoicePackage>();
                currentItemGuideVoicePackageList.Add(item);
                bool isPlaying = false;
                // Only the item for the current package takes its playing state from
                // handler.voiceIsPlaying; every other item starts as not playing.
                if (handler.CurrentPackage != null && handler.CurrentPackage.Equals(packageList[i]))
                {
                    this.currentItemGuideVoicePackage = item;
                    isPlaying = handler.voiceIsPlaying;
                }
                item.Init(packageList[i], isPlaying);
            }
            canShow = true;

        }

        public void ShowPackageVoiceList(VoicePackageInfo curPackage)
        {
            List<ItemVoiceData> VoicesList = curPackage.comms;
            Debug.Log("VoicesCount:" + VoicesList.Count);
            uiCenterScrollView.Clear();
            // Random.Range with int arguments excludes the maximum, so the prefix runs from 22 to
            // 99; a roll of 57 names the first item "57ItemGuideVoicePoint0".
            int lastRandom = Random.Range(22, 100);
            for (int i = 0; i < VoicesList.Count; i++)
            {
                ItemVoiceData item = VoicesList[i];
                GameObject itemObject = Manager.AddUI("UI/" + origin.curPath + "/ItemGuideVoicePoint", uiCenterScrollView.contentRoot);
                itemObject.name = lastRandom + "ItemGuideVoicePoint" + i;
                ItemGuideVoicePoint itemGuideVoicePoint = itemObject.GetComponent<ItemGuideVoicePoint>();
                itemGuideVoicePoint.Init(uiCenterScrollView, VoicesList[i]);
            }
            // The pages are set up only after every voice item has been added.
            this.uiCenterScrollView.InitPageArray();
        }

        private void SelectVoiceInList()
        {
            // With no current voice, the package's first voice becomes current and the selected
            // item's play toggle is switched off.
            if (handler.CurrentVoice == null)
            {
                handler.CurrentVoice = handler.GetFirstVoiceFromPackage(handler.CurrentPackage);
                if (currentItemGuideVoicePackage != null)
                    currentItemGuideVoicePackage.tgPlay.isOn = false;
            }
            if (handler.CurrentVoice == null)
            {
                return;
            }
            // Voices are matched by name, so the first voice with that name wins. A voice that is
            // not found gives index -1, which leaves the page unchanged, though canMove is still
            // set.
            ItemVoiceData data = handler.CurrentPackage.comms.FirstOrDefault((p) => { return p.name.Equals(handler.CurrentVoice.name); });
            int index = handler.CurrentPackage.comms.IndexOf(data);
            Debug.Log("index:  "+index);
            uiCenterScrollView.canMove = true;
            if (index >= 0)
            {
                uiCenterScrollView.SetCurrentPageIndex(index);
            }
        }
    }
}
