/*
 * Switches the app between landscape and portrait and loads UI prefabs from the folder for the
 * current orientation. The orientation is stored in PlayerPrefs under the key IsLandscape. Setting
 * the property to a new value stores it and starts a coroutine. The coroutine records each open
 * panel's layer and data, closes the panels, destroys the UI root, sets the screen orientation,
 * rebuilds the root, reopens the recorded panels and then raises OnScreenChangeToLandscape. Open
 * builds a panel from the prefab for the current orientation and attaches the panel class of the
 * same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RENVARIX.UI.Panel;

namespace RENVARIX.UI
{
    public class ScreenOriginChanger : Singleton<ScreenOriginChanger>
    {
        private const string LANDSCAPE_PATH = "Landscape";
        private const string PORTRAIT_PATH = "Portrait";

        //false 竖屏
        //true  横屏
        private bool isLandscape;

        /// <summary>
        /// Keyed by panel name, filled by CachePanelLayer from UIMgr.panels and read back when
        /// panels reopen after a switch.
        /// </summary>
        private Dictionary<string, UILayer> opendPanelLayer = new Dictionary<string, UILayer>();
        private Dictionary<string, object> opendPanelData = new Dictionary<string, object>();

        public event Action<bool> OnScreenChangeToLandscape;
        /// <summary>
        /// Removes every subscriber of OnScreenChangeToLandscape.
        /// </summary>
        public void Clear()
        {
            OnScreenChangeToLandscape = null;
        }

        /// <summary>
        /// Names the prefab folder for the current orientation: "Landscape" when IsLandscape is
        /// true, otherwise "Portrait".
        /// </summary>
        public string curPath
        {
            get
            {
                return IsLandscape ? LANDSCAPE_PATH : PORTRAIT_PATH;
            }
        }

        public bool IsLandscape
        {
            // Reads PlayerPrefs on every get, so a missing key counts as landscape and the field
            // only mirrors the last read.
            get
            {
                //0横屏 1竖屏
                isLandscape = PlayerPrefs.GetInt("IsLandscape", 0) == 0 ? true : false;
                return isLandscape;
            }
            set
            {
                Debug.Log(" isLandscape:" + IsLandscape);
                // Setting the current value returns early, so no rebuild starts. Example: stored 0
                // (landscape) and set to false writes 1 and starts the switch.
                if (IsLandscape == value) return;
                PlayerPrefs.SetInt("IsLandscape", value ? 0 : 1);
                ChangeScreenOrigin();

            }
        }

        public GameObject CreateUIRoot()
        {
            return Singleton<ResMgr>.Instance.InstanceGameObject("UI/" + curPath + "/Canvas");
        }

        private void CachePanelLayer()
        {
            UIMgr uiMgr = Singleton<UIMgr>.Instance;
            // Both caches are cleared first, because Dictionary.Add throws on a key left over from
            // an earlier switch.
            opendPanelLayer.Clear();
            opendPanelData.Clear();
            foreach (var item in uiMgr.panels)
            {
                opendPanelLayer.Add(item.Key, item.Value.parentLayer);
                opendPanelData.Add(item.Key, item.Value.panelData);
            }
            Debug.Log("打开的面板数：" + opendPanelLayer.Count);
        }

        private UILayer GetCachePanelLayer(string name)
        {
            if (opendPanelLayer.ContainsKey(name))
            {
                return opendPanelLayer[name];
            }
            Debug.Log("没找到这个面板的Layer:" + name);
            // A panel name missing from the cache falls back to Layer5.
            return UILayer.Layer5;
        }

        IEnumerator ChangeScreenOriginE()
        {
            yield return new WaitForSeconds(0.2f);
            //把Canvas上所有面板记录下来
            UIMgr uiMgr = Singleton<UIMgr>.Instance;
            // The layers and data are recorded before CloseAll, while UIMgr.panels still lists
            // every open panel.
            CachePanelLayer();

            //将所有面板隐藏
            uiMgr.CloseAll(true);

            if (uiMgr.uiroot)
            {
                GameObject.DestroyImmediate(uiMgr.UIRoot);
            }

            //执行横竖屏切换
            if (IsLandscape)
            {
                Debug.Log("现在是横屏");
                //关闭系统状态栏
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                Debug.Log("现在是竖屏");
                //展示系统状态栏
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;

                Screen.orientation = ScreenOrientation.Portrait;
            }

            // Waits one frame after setting the orientation before the root is rebuilt.
            yield return 0;
            //创建新的UIRoot
            uiMgr.ResetLayer();

            //重新打开所有隐藏的面板
            GameObject.DontDestroyOnLoad(uiMgr.UIRoot);
            Debug.Log("重新开打记录的面板.");
            // Panels reopen in the cache's enumeration order, each on the layer it had before.
            foreach (var item in opendPanelLayer)
            {
                // Panels are reopened with the data they were built with.
                uiMgr.Open(item.Key, opendPanelData[item.Key], item.Value);
            }

            // Subscribers receive the new orientation only after every panel has reopened.
            if (OnScreenChangeToLandscape != null)
            {
                OnScreenChangeToLandscape.Invoke(IsLandscape);
            }
        }

        private void ChangeScreenOrigin()
        {
            CoroutineMgr.Start(ChangeScreenOriginE());
        }

        public BasePanel Open(string panelName, object o, UILayer layer)
        {
            Debug.Log("UI:" + "加载" + curPath + "UI界面:" + panelName);
            // Path example: panelName UIRoadEndPanel in portrait loads UI/Portrait/UIRoadEndPanel.
            Transform ui = Singleton<ResMgr>.Instance.InstanceGameObject("UI/" + curPath + "/" + panelName).transform;
            // Renaming keeps the instance name equal to panelName.
            ui.name = panelName;
            // The panel class must be RENVARIX.UI.Panel.<panelName>. If Type.GetType cannot find
            // it, AddComponent fails.
            BasePanel basePanel = ui.GetComponent(Type.GetType("RENVARIX.UI.Panel." + panelName)) as BasePanel;
            // A panel component already on the prefab is reused, and one is added only when the
            // prefab lacks it.
            if (basePanel == null)
            {
                basePanel = ui.gameObject.AddComponent(Type.GetType("RENVARIX.UI.Panel." + panelName)) as BasePanel;
            }

            //先初始化面板再打开
            basePanel.panelData = o;
            basePanel.InitPanel(o);
            basePanel.Open(o, layer);
            return basePanel;
        }
    }
}
