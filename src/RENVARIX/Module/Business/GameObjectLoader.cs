/*
 * Instantiates the forward and backward camera and character prefabs through ResMgr when
 * registered, leaving the backward pair inactive. It also adds the timeline, player, character,
 * camera and road-branch controller components to a host object that the caller chooses.
 * NativeMsgProcessor calls AddComponents with its own GameObject right after creating this module.
 */
using Animancer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    /// <summary>
    /// <para>游戏对象加载器</para>
    /// </summary>  
    public class GameObjectLoader : BaseModule
    {
        /// <summary>
        /// 向前相机
        /// </summary>
        public GameObject forwardCam;
        /// <summary>
        /// 向前角色
        /// </summary>
        public GameObject forwardChar;
        /// <summary>
        /// 向后相机
        /// </summary>
        public GameObject backwardCam;
        /// <summary>
        /// 向后角色
        /// </summary>
        public GameObject backwardChar;

        public GameObjectLoader()
        {
        }

        public override void Register()
        {
            LoadGameObject();
        }

        public override void UnRegister()
        {
        }

        /// <summary>
        /// The backward camera and character are created but deactivated, so only the forward pair
        /// is active at start.
        /// </summary>
        private void LoadGameObject()
        {
            forwardChar = Singleton<ResMgr>.Instance.InstanceGameObject("Timeline/ForwardChar");
            forwardCam = Singleton<ResMgr>.Instance.InstanceGameObject("Timeline/ForwardCam");
            backwardChar = Singleton<ResMgr>.Instance.InstanceGameObject("Timeline/BackChar");
            backwardCam = Singleton<ResMgr>.Instance.InstanceGameObject("Timeline/BackCam");
            backwardCam.SetActive(false);
            backwardChar.SetActive(false);
        }

        /// <summary>
        /// Components are added by full type name through UnityExtern.AddCom, in the order listed.
        /// The TLController added here is what PlayerSwitchModule later looks up by type.
        /// </summary>
        public void AddComponents(GameObject gameObject)
        {
            UnityExtern.AddCom(gameObject, "RENVARIX.Core.TLController");
            UnityExtern.AddCom(gameObject, "RENVARIX.Core.Timeline.TimelinePlayer");
            UnityExtern.AddCom(gameObject, "RENVARIX.Core.Character.TCharacterController");
            UnityExtern.AddCom(gameObject, "RENVARIX.Core.Camera.TCameraController");
            UnityExtern.AddCom(gameObject, "RENVARIX.Core.TRoadBranchController");
        }
    }
}
