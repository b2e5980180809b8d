/*
 * Settings panel with three toggles. Map hiding is stored in PlayerPrefs under HideMap and sent to
 * MapManager_OpenMap. Portrait use maps to the inverse of origin.IsLandscape. Voice auto-play
 * lives on the GuideVoiceHandler module. OnEnable syncs the map and orientation toggles on every
 * show, while Start wires the listeners and syncs auto-play once.
 */
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Data.Timeline;
using RENVARIX.Module;
using RENVARIX.Module.Business;

namespace RENVARIX.UI.Panel
{
    public class UIParaSetting : BasePanel
    {
        public UnityEngine.UI.Button btBack;
        public UnityEngine.UI.Toggle tgMap;
        public UnityEngine.UI.Toggle tgUsePortrait;
        public UnityEngine.UI.Toggle tgAutoPlay;

        PlayerSwitchModule playerSwitchModule;

        private GuideVoiceHandler guideVoiceHandler;


        private void OnAutoPlayStateChanged(bool autoPlay)
        {
            guideVoiceHandler.AutoPlayState = autoPlay;
            UnityEngine.Debug.Log(guideVoiceHandler.AutoPlayState);
        }

        public void BtClose()
        {
            Manager.Close("UIParaSetting", true);
        }

        void Start()
        {
            guideVoiceHandler = Singleton<ModuleMgr>.Instance.GetModule("GuideVoiceHandler") as GuideVoiceHandler;

            playerSwitchModule = Singleton<ModuleMgr>.Instance.GetModule("PlayerSwitchModule") as PlayerSwitchModule;

            btBack.onClick.AddListener(onBtClick);

            tgMap.onValueChanged.AddListener(onMapChange);

            tgUsePortrait.onValueChanged.AddListener(onScreenOriginChange);

            tgAutoPlay.onValueChanged.AddListener(OnAutoPlayStateChanged);
            // isOn is set after AddListener, so a change fires OnAutoPlayStateChanged, which
            // writes the same value back to the handler.
            tgAutoPlay.isOn = guideVoiceHandler.AutoPlayState;
        }

        private void OnEnable()
        {
            // On the first show, OnEnable runs before Start adds listeners, so these writes fire
            // nothing. On later shows, a changed value fires onMapChange or onScreenOriginChange,
            // which writes the same value back.
            tgMap.isOn = HideMap;
            tgUsePortrait.isOn = !origin.IsLandscape;
        }

        /// <summary>
        /// Defaults to 1, so an unset pref means true. The setter stores 1 or 0 and sends the same
        /// bool to MapManager_OpenMap.
        /// </summary>
        public bool HideMap
        {
            get
            {
                return UnityEngine.PlayerPrefs.GetInt("HideMap", 1) == 1 ? true : false;
            }
            set
            {
                UnityEngine.PlayerPrefs.SetInt("HideMap", (value == true) ? 1 : 0);


                MsgCenter.Call(this, "MapManager_OpenMap", value);

            }
        }
        void onBtClick()
        {
            Manager.Close("UIParaSetting", true);
        }

        void onScreenOriginChange(bool usePortrait)
        {
            origin.IsLandscape = !usePortrait;
        }

        void onPlayerSwitchChange(bool useYYPlayer)
        {
            playerSwitchModule.UseYYPlayer = useYYPlayer;
        }

        void onMapChange(bool hideMap)
        {
            this.HideMap = hideMap;
        }
    }
}
