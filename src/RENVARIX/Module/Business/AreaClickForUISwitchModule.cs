/*
 * Toggles the main UI panel in landscape through the UIMainPanel_ShowPanel and
 * UIMainPanel_HidePanel messages, driven by JoystickManager's events. Starting a stick move hides
 * the panel, while a tap off the map panel or a second-finger lift off any UI toggles it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using RENVARIX.Module.Business;

namespace RENVARIX.Module.Business
{
    public class AreaClickForUISwitchModule : BaseModule
    {
        private RectTransform panel;

        private RectTransform uiPanel
        {
            get
            {
                if (panel == null)
                {
                    UILinkMapCamera m_panel = UnityEngine.Object.FindObjectOfType<UILinkMapCamera>();
                    if (m_panel != null)
                    {
                        panel = m_panel.GetComponent<RectTransform>();
                    }
                }
                return panel;
            }
        }

        /// <summary>
        /// Records which of the two messages this module sent last; SwitchUI sends the opposite
        /// one.
        /// </summary>
        private bool isPanelHide = false;

        public override void Register( )
        {
            JoystickManager.Instance.OnSecondClick += OnOtherFingerTouchScreen;
            JoystickManager.Instance.OnClickArea += OnClickArea;
            JoystickManager.Instance.OnBeginMove += HideMainUI;
        }

        void HideMainUI( )
        {
            if (RENVARIX.UI.ScreenOriginChanger.Instance.IsLandscape)
            {
                MsgCenter.Call(this, "UIMainPanel_HidePanel");
                isPanelHide = true;
            }
        }

        void OnClickArea()
        {
            // The moveEnd check keeps a release that ends a stick move from also counting as a
            // tap; a missing panel skips the toggle.
            if (RENVARIX.UI.ScreenOriginChanger.Instance.IsLandscape && JoystickManager.moveEnd && uiPanel)
            {
                if (!MouseRayClicker2D.IsMouseOnUI(uiPanel))
                {
                    SwitchUI();
                }
            }
        }
        void SwitchUI()
        {
            if (isPanelHide)
            {
                MsgCenter.Call(this, "UIMainPanel_ShowPanel");
                isPanelHide = false;
            }
            else
            {
                MsgCenter.Call(this, "UIMainPanel_HidePanel");
                isPanelHide = true;
            }
        }

        void OnOtherFingerTouchScreen()
        {
            // Unlike a tap, a second-finger lift also needs the pointer off every EventSystem
            // object, not just off the map panel.
            if (RENVARIX.UI.ScreenOriginChanger.Instance.IsLandscape && uiPanel && !MouseRayClicker2D.IsMouseOnUI(uiPanel) && !EventSystem.current.IsPointerOverGameObject())
            {
                SwitchUI();
            }
        }



        /// <summary>
        /// JoystickManager.OnDestroy releases this module before clearing Instance, which this
        /// method dereferences to remove the three handlers Register added.
        /// </summary>
        public override void UnRegister( )
        {
            JoystickManager.Instance.OnSecondClick -= OnOtherFingerTouchScreen;
            JoystickManager.Instance.OnClickArea -= OnClickArea;
            JoystickManager.Instance.OnBeginMove -= HideMainUI;
        }
    }
}
