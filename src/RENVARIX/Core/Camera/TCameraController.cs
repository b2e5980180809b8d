/*
 * Switches between two camera rigs and turns the active camera toward an angle requested by
 * messages. TurnForward starts SwitchCamera, which slerps the active camera toward the other for
 * 60 frames and then swaps camera depths. ChangeState then swaps which transform counts as
 * forwardCam and which state object parses rotation requests. "CameraController_Rotate" messages
 * set CanRotation and targetAngle through the current state, and Update applies them each frame.
 * The static switching flag stays true from a turn request until the last chained switch ends.
 */
using System.Collections;

using UnityEngine;

using RENVARIX.Core.Camera;
using RENVARIX.Module.Business;

namespace RENVARIX.Core.Camera
{
    public class TCameraController : VideoCoreBase, IUseMsg, ITurnState
    {

        /// <summary>
        /// Assigned in Start, so the most recently started controller is the one exposed.
        /// </summary>
        public static TCameraController Instance = null;

        /// <summary>
        /// Built on first access from GameObjectLoader, using the first child of each camera
        /// object: index 0 is forward, 1 is backward.
        /// </summary>
        public Transform[] CamCache
        {
            get
            {
                if (camCache == null)
                {
                    GameObjectLoader gl = moduleMgr.GetModule("GameObjectLoader") as GameObjectLoader;
                    camCache = new[] {   gl.forwardCam.transform.GetChild(0),
                                        gl.backwardCam.transform.GetChild(0)};
                }
                return camCache;

            }
        }//摄像头缓存
        public Transform ForwardCamTrans { get { return forwardCam; } }//摄像机

        public UnityEngine.Camera Camera
        {
            get { return forwardCam.GetComponent<UnityEngine.Camera>(); }
        }
        /// <summary>
        /// Maximum degrees per frame in Update's RotateTowards, so a 90° turn takes 90 frames.
        /// </summary>
        public const float rotateFactor = 1f;

        /// <summary>
        /// 当前角色朝向
        /// </summary>
        bool curForward = true;
        /// <summary>
        /// 是否转动摄像机
        /// </summary>
        bool CanRotation;
        /// <summary>
        /// 摄像机转到的角度
        /// </summary>
        float targetAngle;
        /// <summary>
        /// 状态机
        /// </summary>
        CameraStateBase state;//当前参数
        /// <summary>
        /// 状态机缓存
        /// </summary>
        CameraStateBase[] stateCache;

        /// <summary>
        /// 四维相机
        /// </summary>
        Transform forwardCam;
        /// <summary>
        /// 背面相机
        /// </summary>
        Transform backCam;

        /// <summary>
        /// 摄像机缓存
        /// </summary>
        Transform[] camCache;


        /// <summary>
        /// Static and shared by every instance. It is true from a direction change until no switch
        /// remains.
        /// </summary>
        public static bool switching;
        /// <summary>
        /// 切换协程是否在运行
        /// </summary>
        bool turning;

        void Start()
        {
            Instance = this;
            stateCache = new CameraStateBase[]
            {
                new CameraState_ForwardState(),
                new CameraState_BackState()
            };
            // Must run before OnScreenOriginChange, which reads forwardCam and backCam.
            ChangeState(true);

            // Applies the current orientation once, then follows later changes through the event.
            OnScreenOriginChange(Singleton<RENVARIX.UI.ScreenOriginChanger>.Instance.IsLandscape);
            Singleton<RENVARIX.UI.ScreenOriginChanger>.Instance.OnScreenChangeToLandscape += OnScreenOriginChange;
        }

        void OnScreenOriginChange(bool l)
        {
            // Landscape gives both cameras a 80° field of view; portrait gives 105°.
            var fCam = forwardCam.GetComponent<UnityEngine.Camera>();
            var bCam = backCam.GetComponent<UnityEngine.Camera>();
            if (l)
            {
                fCam.fieldOfView = 80f;
                bCam.fieldOfView = 80f;
            }
            else
            {
                fCam.fieldOfView = 105f;
                bCam.fieldOfView = 105f;
            }
        }


        public void TurnForward(bool forward)
        {
            // A request for the direction already held is ignored.
            if (curForward == forward)
            {
                return;
            }
            else
            {
                curForward = forward;
            }

            // A change during a running switch is taken up when that switch ends.
            switching = true;
            if (!turning) StartCoroutine(SwitchCamera(forwardCam, backCam, forward));
        }

        void ChangeState(bool forward)
        {
            // Index 0 belongs to the forward direction. When facing backward the roles swap, so
            // forwardCam always names the camera currently in use.
            state = forward ? stateCache[0] : stateCache[1];
            forwardCam = forward ? CamCache[0] : CamCache[1];               // 正向移动时的主视角
            backCam = forward ? CamCache[1] : CamCache[0];
        }

        IEnumerator SwitchCamera(Transform self, Transform back, bool forward)
        {
            turning = true;
            // Joystick control is stopped for the duration of the switch.
            TLController.ControlState = JoystickSate.Stop;

            // Activates the target camera and its parent and resets its local rotation before
            // blending toward it.
            back.parent.gameObject.SetActive(true);
            back.gameObject.SetActive(true);
            back.localRotation = Quaternion.identity;

            // Each frame covers 15% of the remaining angle. After 60 frames 0.85^60 ≈ 0.00006 of
            // it is left, so 180° shrinks to about 0.01° if the target stays still.
            for (int i = 0; i < 60; i++)
            {
                yield return 0;
                self.rotation = Quaternion.Slerp(self.rotation, back.rotation, 0.15f);
            }

            // The camera with the higher depth draws on top, so the target now renders over the
            // old camera, which is then deactivated.
            back.GetComponent<UnityEngine.Camera>().depth = 1;
            self.GetComponent<UnityEngine.Camera>().depth = -1;

            self.gameObject.SetActive(false);

            // Swaps the roles, so a chained call receives the cameras in their new order.
            ChangeState(forward);

            turning = false;
            // The direction changed again meanwhile: the swapped cameras switch back.
            if (curForward != forward) StartCoroutine(SwitchCamera(forwardCam, backCam, curForward));
            else switching = false;
        }//切换摄像机
        private void Update()
        {
            if (CanRotation)
            {
                // Turns the active camera at most 1° per frame toward targetAngle added to its
                // parent's yaw: a parent yaw of 90 and a target of 30 aim at 120°. It keeps
                // holding the target until CancelRotate.
                ForwardCamTrans.rotation = Quaternion.RotateTowards(ForwardCamTrans.rotation,
               Quaternion.Euler(0, targetAngle + forwardCam.parent.eulerAngles.y, 0), rotateFactor);
            }
        }
        /// <summary>
        /// 停止摄像机转动
        /// </summary>
        public void CancelRotate(object o)
        {
            CanRotation = false;
        }
        /// <summary>
        /// 转动摄像机
        /// </summary>
        /// <param name="o"></param>        
        public void RotateCamera(object o)
        {
            // The payload must be a float array with at least two entries, or the cast or index
            // throws.
            state.RotateCamera(o, out CanRotation, out targetAngle);
        }



        private void OnEnable()
        {
            // Message handlers exist only while the controller is enabled.
            RegisterMsg();
        }
        private void OnDisable()
        {
            UnRegisterMsg();
            // A switch cut short by leaving the scene must not block turns in the next one.
            switching = false;
        }
        public void RegisterMsg()
        {
            MsgCenter.RegisterMsg(this, "CameraController_Rotate", RotateCamera);
            MsgCenter.RegisterMsg(this, "CameraController_CancelRotate", CancelRotate);
        }

        public void UnRegisterMsg()
        {
            MsgCenter.UnRegisterMsg(this, "CameraController_Rotate", RotateCamera);
            MsgCenter.UnRegisterMsg(this, "CameraController_CancelRotate", CancelRotate);
        }
    }
}
