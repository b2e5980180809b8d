/*
 * Shows or hides the main scene view as a single switch, driven by messages. Register runs from
 * the base constructor: it looks up three sibling modules through ModuleMgr and subscribes two
 * handlers, and UnRegister removes the same pair. Each handler casts its payload to bool, applies
 * it to the character, joystick canvas and map object, then sends an unlock message. The first
 * handler also toggles the camera object and the whole root canvas, while the second leaves the
 * camera alone and toggles only UI layers 1 to 5.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class GameObjectHandler : BaseModule
    {

        ModuleMgr moduleMgr;
        GameObjectLoader gameObjectLoader;
        JoystickModule joystickModule;
        GPSDataHandler gPSDataHandler;
        public GameObjectHandler()
        {

        }

        public override void Register()
        {
            moduleMgr = Singleton<ModuleMgr>.Instance;
            // The sibling modules must already be in ModuleMgr when this one is created; otherwise
            // GetModule logs an error and the field stays null.
            gameObjectLoader = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
            joystickModule = moduleMgr.GetModule("JoystickModule") as JoystickModule;
            gPSDataHandler = moduleMgr.GetModule("GPSDataHandler") as GPSDataHandler;
            MsgCenter.RegisterMsg(this, "GameObjectHandler_ShowAllMainUI", ShowAllMainUI);
            MsgCenter.RegisterMsg(this, "GameObjectHandler_ShowAllMainUIWithCameraVisible", ShowAllMainUIWithCameraVisible);
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "GameObjectHandler_ShowAllMainUI", ShowAllMainUI);
            MsgCenter.UnRegisterMsg(this, "GameObjectHandler_ShowAllMainUIWithCameraVisible", ShowAllMainUIWithCameraVisible);
        }

        void ShowAllMainUI(object res)
        {
            bool visible = (bool)res;
            gameObjectLoader.forwardCam.SetActive(visible);
            gameObjectLoader.forwardChar.SetActive(visible);
            joystickModule.JoystickCanvas.enabled = visible;
            UIMgr.UIRootCanvas.enabled = visible;
            gPSDataHandler.MapObject.SetActive(visible);
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock");
        }

        void ShowAllMainUIWithCameraVisible(object res)
        {
            bool visible = (bool)res;
            gameObjectLoader.forwardChar.SetActive(visible);
            joystickModule.JoystickCanvas.enabled = visible;
            Singleton<UIMgr>.Instance.ShowLayer(visible, RENVARIX.UI.UILayer.Layer1, RENVARIX.UI.UILayer.Layer2, RENVARIX.UI.UILayer.Layer3, RENVARIX.UI.UILayer.Layer4, RENVARIX.UI.UILayer.Layer5);
            gPSDataHandler.MapObject.SetActive(visible);
            MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock");
        }

    }
}
