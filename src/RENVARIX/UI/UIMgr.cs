/*
 * Owns the root UI canvas and its six named layer transforms, and tracks open panels by name.
 * ScreenOriginChanger builds the root lazily on first access, and it is kept across scene loads.
 * Init fills the layer map and applies the stored screen orientation. Open reuses a tracked panel
 * or asks ScreenOriginChanger to create one, and a destroying Close drops the panel from the map
 * only when its Close reports success.
 */
using System.Collections.Generic;
using UnityEngine;
using RENVARIX.UI.Panel;

namespace RENVARIX.UI
{

    public class UIMgr : Singleton<UIMgr>
    {
        public GameObject uiroot;

        /// <summary>
        /// Static and set only when UIRoot first builds the root, so it stays null until something
        /// reads UIRoot.
        /// </summary>
        public static Canvas UIRootCanvas = null;
        //方便层级管理
        private Dictionary<UILayer, Transform> allLayers = new Dictionary<UILayer, Transform>();
        //打开的面板放这里
        public Dictionary<string, BasePanel> panels = new Dictionary<string, BasePanel>();

        public ScreenOriginChanger screenOriginChanger = Singleton<ScreenOriginChanger>.Instance;

        /// <summary>
        /// Casts the int to UILayer; a value with no entry, or any call before ResetLayer, falls
        /// back to the root transform.
        /// </summary>
        public Transform GetLayer(int i)
        {
            if (allLayers.ContainsKey((UILayer)i))
            {
                return allLayers[(UILayer)i];
            }
            else
            {
                //Default
                return UIRoot.transform;
            }
        }
        public Transform GetLayer(UILayer layer)
        {
            if (allLayers.ContainsKey(layer))
            {
                return allLayers[layer];
            }
            else
            {
                //Default
                return UIRoot.transform;
            }
        }
        public GameObject UIRoot
        {
            get
            {
                if (uiroot == null)
                {
                    uiroot = screenOriginChanger.CreateUIRoot();
                    // Renaming and caching the canvas happen only on creation, so a root assigned
                    // to uiroot from outside keeps its name and leaves UIRootCanvas unset.
                    uiroot.name = "Canvas";

                    UIRootCanvas = uiroot.GetComponent<Canvas>();
                }
                //切换场景不销毁
                Object.DontDestroyOnLoad(uiroot);
                return uiroot;
            }
        }

        public void Init()
        {
            ResetLayer();
            // The IsLandscape setter does nothing for the stored value, so the stored orientation
            // and its status bar are applied here.
            bool landscape = screenOriginChanger.IsLandscape;
            AndroidStatusBar.statusBarState = landscape ? AndroidStatusBar.States.Hidden : AndroidStatusBar.States.Visible;
            Screen.orientation = landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        }

        public void ResetLayer() {
            // Clearing first lets ResetLayer run again without Add throwing on duplicate keys.
            // Each layer is found as a child named after its enum value, for example "Layer3".
            allLayers.Clear();
            allLayers.Add(UILayer.Layer1, UIRoot.GetComponentByPath<Transform>(UILayer.Layer1.ToString()));
            allLayers.Add(UILayer.Layer2, UIRoot.GetComponentByPath<Transform>(UILayer.Layer2.ToString()) );
            allLayers.Add(UILayer.Layer3, UIRoot.GetComponentByPath<Transform>(UILayer.Layer3.ToString()) );
            allLayers.Add(UILayer.Layer4, UIRoot.GetComponentByPath<Transform>(UILayer.Layer4.ToString()) );
            allLayers.Add(UILayer.Layer5, UIRoot.GetComponentByPath<Transform>(UILayer.Layer5.ToString()) );
            allLayers.Add(UILayer.Layer6, UIRoot.GetComponentByPath<Transform>(UILayer.Layer6.ToString()));
        }

        public void ShowLayer(bool show,params UILayer[] layers)
        {
            for (int i = 0; i < layers.Length; i++)
            {
                 // Indexes the map directly, so a layer that ResetLayer never added throws
                 // KeyNotFoundException instead of falling back as GetLayer does.
                 allLayers[layers[i]].gameObject.SetActive(show);
            }
        }
        public GameObject AddUI(string path, Transform parent)
        {
           var ui=  Singleton<ResMgr>.Instance.InstanceGameObject(path);
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent instead of preserving its world placement.
            ui.transform.SetParent(parent, false);
            return ui;
        }

        public void CloseAll(bool destroy = true)
        {
            foreach (var item in panels)
            {
                //如果声明一个子窗口处理了destroy,那么这里就相当于直接删除了一个子引用,所以这里不删除
                item.Value.Close(destroy);
            }
            if (destroy)
            {
                // Without destroy the panels stay tracked, so a later Open reuses them.
                panels.Clear();
            }
        }
        //打开面板
        public BasePanel Open(string panelName, object o = null, UILayer layer = UILayer.Layer3)
        {
            //检查是否有
            if (panels.ContainsKey(panelName))
            {
                // An already tracked panel is reopened with the new payload and layer instead of
                // being created again.
                panels[panelName].Open(o, layer);
                return panels[panelName];
            }
            else
            {
                BasePanel panel = screenOriginChanger.Open(panelName, o, layer);
                panels[panelName] = panel;
                return panel;
            }
        }

        public void Close(string panelName, bool destroy = true)
        {
            if (panels.ContainsKey(panelName))
            {
                if (destroy)
                {
                    // The entry is removed only when Close returns true; a false result leaves the
                    // panel tracked.
                    if (panels[panelName].Close())
                    {
                        panels.Remove(panelName);
                    }
                }
                else
                {
                    panels[panelName].Close(false);
                }
            }
            else
            {
                Debug.Log("NotContains");
            }
        }

        //返回当前打开的界面
        public BasePanel Get(string panelName)
        {
            // Only panels opened through Open and not yet removed are found; any other name logs
            // an error and gives null.
            if (panels.ContainsKey(panelName))
            {
                return panels[panelName];
            }
            else
            {
                Debug.LogError("这个界面没有打开:" + panelName);
            }
            return null;
        }

    }
}
