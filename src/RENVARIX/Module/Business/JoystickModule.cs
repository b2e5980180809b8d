/*
 * Turns joystick input into messages that move and rotate the character, drive the timeline and
 * turn the camera. Through MsgCenter, InitNewAreaJoystick builds the joystick prefab and wires its
 * events here, and OnControll forwards an integer command to JoystickControll. OnMove sorts each
 * stick vector by angle into zones, and each zone sends one command plus one camera action. Two
 * flags carry state between calls: autoplayLocked, copied from the lock component at move start
 * and touch up, and reachedDown, which changes how side zones turn the camera once a back zone was
 * used.
 */
using UnityEngine;
using static UnityEngine.Object;
using System.Collections;
using RENVARIX.Module;
using RENVARIX.UI;
using RENVARIX.Data;
using RENVARIX.Core;

namespace RENVARIX.Module.Business
{
    public class JoystickModule : BaseModule
    {
        public Canvas JoystickCanvas;

        private GameObject joystick;

        /// <summary>
        /// Zone limits in degrees, compared against the angle from JoystickManager.CalAngleT in
        /// OnMove; MaxCameraAngle is the largest camera turn sent in either direction.
        /// </summary>
        public const float UpLeftAngle = -75;
        public const float UpRightAngle = 75;
        public const float MiddleLeftAngle = -135;
        public const float MiddleRightAngle = 135;
        public const float DownRightAngle = 145;
        public const float DownLeftAngle = -145;
        public const float MaxCameraAngle = 88;

        AutoLockJoystickComponent _autoplay;
        /// <summary>
        /// Found lazily under the current joystick and cached. A destroyed component compares equal
        /// to null in Unity, so after InitNewAreaJoystick replaces the prefab the next read looks
        /// it up again. Before any joystick exists it returns null.
        /// </summary>
        public AutoLockJoystickComponent AutoLockJoystickComponent
        {
            get
            {
                if (_autoplay == null && joystick != null)
                {
                    _autoplay = joystick.GetComponentInChildren<AutoLockJoystickComponent>();
                }

                return _autoplay;
            }
        }

        /// <summary>
        /// Set by the back zones and cleared by the forward zone; while set, the side zones send a
        /// camera angle of 0 instead of ±88.
        /// </summary>
        bool reachedDown;

        /// <summary>
        /// When true, OnMove sends no character or timeline commands and only turns the camera for
        /// the side zones.
        /// </summary>
        bool autoplayLocked;

        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "JoystickModule_InitNewAreaJoystick", InitNewAreaJoystick);
			MsgCenter.RegisterMsg(this, "JoystickModule_OnControll", OnControll);
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "JoystickModule_InitNewAreaJoystick", InitNewAreaJoystick);
			MsgCenter.UnRegisterMsg(this, "JoystickModule_OnControll", OnControll);
        }

        private void InitNewAreaJoystick(object o)
        {
            // The old prefab is destroyed at once so only one joystick exists; the message
            // argument is ignored and the prefab name is fixed.
            if (joystick)
            {
                DestroyImmediate(joystick);
            }

            string type = "DynamicJoystickN";

            CreateJoyObj(type);
        }

        private void CreateJoyObj(string type)
        {
            joystick = Instantiate(Resources.Load("UI/" + type)) as GameObject;

            // Listeners go onto the joystick exposed by JoystickManager.Instance, not onto a
            // component looked up in the new object.
            JoystickManager.Instance.joystick.onMoveStart.AddListener(OnMoveStart);
            JoystickManager.Instance.joystick.onMove.AddListener(OnMove);
            JoystickManager.Instance.joystick.onMoveEnd.AddListener(OnMoveEnd);
            JoystickManager.Instance.joystick.onTouchUp.AddListener(OnTouchUp);

            JoystickCanvas = joystick.GetComponent<Canvas>();
            // The prefab must contain an AutoLockJoystickComponent; otherwise the getter yields
            // null and this subscription throws.
            AutoLockJoystickComponent.OnUnLock += OnUnlock;
        }

        IEnumerator DelayShowJoystick()
        {
            yield return new WaitForSeconds(0.2f);
            string typeString = "DynamicJoystick" + PlayerPrefs.GetInt("DynamicJoystick", 1);
            joystick = Instantiate(Resources.Load("UI/" + typeString)) as GameObject;
        }

        private void HandleCharacteRotate(bool forward, bool fromLeft)
        {
            MsgCenter.Call(this, "Character_RotateCharacter", new bool[] { forward, fromLeft });
        }

        private void HandleTimeline(bool play, bool joystickUp)
        {
            if (play)
            {
                ///     [TimelineController与PlayerState耦合 Begin]
                MsgCenter.Call(this, "TCharacter_InitRota", PlayerState.ForwardState);
                ///     [TimelineController与PlayerState耦合 End]
                if (joystickUp)
                {
                    // GoUp, and GoDown below, is sent only when the direction changes, while
                    // InitRota and CheckAutoSwitchVideo go out on every call. For example, three
                    // forward OnMove frames in a row send one GoUp and three checks.
                    if (TLController.ControlState != JoystickSate.Up)
                    {
                        TLController.ControlState = JoystickSate.Up;
                        MsgCenter.Call(this, "TimelineController_GoUp");
                    }
                }
                else
                {
                    if (TLController.ControlState != JoystickSate.Down)
                    {
                        TLController.ControlState = JoystickSate.Down;
                        MsgCenter.Call(this, "TimelineController_GoDown");
                    }
                }
                MsgCenter.Call(this, "TLController_CheckAutoSwitchVideo");
            }
            else
            {
                // The stop path ignores joystickUp; it sets Stop and sends Pause on every call,
                // not just on a change.
                TLController.ControlState = JoystickSate.Stop;
                MsgCenter.Call(this, "TimelineController_Pause");
            }

        }

        private void HandleCharacterAnimation(bool walk)
        {
            MsgCenter.Call(this, "Character_Move", walk);
        }

        private void HandleCameraRotate(int type, float angle)
        {
            switch (type)
            {
                case 1:
                    reachedDown = false;
                    float clampedAngle = Mathf.Clamp(angle, UpLeftAngle, UpRightAngle);
                    // The clamped angle is scaled so ±75 maps to ±88: for 30 degrees, 30 * 88 / 75
                    // = 35.2.
                    float cameraAngle = clampedAngle * MaxCameraAngle / UpRightAngle;
                    MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, cameraAngle });
                    break;
                case -2:
                    // Side zones turn the camera fully left (-2) or right (2) unless a back zone
                    // was used since the last forward push, in which case they send 0.
                    if (!reachedDown)
                    {
                        MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, -MaxCameraAngle });
                    }
                    else
                    {
                        MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, 0 });
                    }
                    break;
                case 2:
                    if (!reachedDown)
                    {
                        MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, +MaxCameraAngle });
                    }
                    else
                    {
                        MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, 0 });
                    }
                    break;
                case 3:
                    MsgCenter.Call(this, "CameraController_CancelRotate");
                    break;
                case -4:
                    reachedDown = true;
                    MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, 0 });
                    break;
                case 4:
                    reachedDown = true;
                    MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, 0 });
                    break;
                case 5:
                    MsgCenter.Call(this, "CameraController_CancelRotate");
                    break;
                default:
                    break;
            }

        }

        private void OnControll(object o)
        {
            // The payload must be a boxed int; any other type throws on this cast.
            JoystickControll((int)o);
        }

        public void JoystickControll(int n)
        {
            // 1 means forward: face forward, walk, timeline up. 20, 21 and 3 (side and back-side
            // zones) and 5 (idle) stop walking and pause. 40 and 41 turn round from the left or
            // right, walk and send the timeline down. Any other value does nothing.
            switch (n)
            {
                case 1:
                    HandleCharacteRotate(true, false);
                    HandleCharacterAnimation(true);
                    HandleTimeline(true, true);
                    break;
                case 20:
                    HandleCharacterAnimation(false);
                    HandleTimeline(false, true);
                    break;
                case 21:
                    HandleCharacterAnimation(false);
                    HandleTimeline(false, true);
                    break;
                case 3:
                    HandleCharacterAnimation(false);
                    HandleTimeline(false, true);
                    break;
                case 40:
                    HandleCharacteRotate(false, true);
                    HandleCharacterAnimation(true);
                    HandleTimeline(true, false);
                    break;
                case 41:
                    HandleCharacteRotate(false, false);
                    HandleCharacterAnimation(true);
                    HandleTimeline(true, false);
                    break;
                case 5:
                    HandleCharacterAnimation(false);
                    HandleTimeline(false, false);
                    break;
                default:
                    break;
            }
        }

        public void OnMove(Vector2 v2)
        {
            float angle = JoystickManager.CalAngleT(v2);
            if (!autoplayLocked)
            {
                // The stick must be pushed past a squared length of 0.6, a length of about 0.77;
                // e.g. (0.5, 0.5) has 0.5 and counts as idle.
                if (v2.sqrMagnitude > 0.6f)
                {
                    // Zones: forward [-75, 75]; left side [-135, -75); right side (75, 135];
                    // back-side [-145, -135) and (135, 145]; back (145, 180] as 40 and (-180,
                    // -145) as 41. For example, 150 degrees sends 40 and camera case -4.
                    if (angle >= UpLeftAngle && angle <= UpRightAngle)
                    {
                        JoystickControll(1);
                        HandleCameraRotate(1, angle);
                    }
                    else if (angle >= MiddleLeftAngle && angle < UpLeftAngle)
                    {
                        JoystickControll(20);
                        HandleCameraRotate(-2, angle);
                    }
                    else if (angle > UpRightAngle && angle <= MiddleRightAngle)
                    {
                        JoystickControll(21);
                        HandleCameraRotate(2, angle);
                    }
                    else if ((angle >= DownLeftAngle && angle < MiddleLeftAngle) || (angle > MiddleRightAngle && angle <= DownRightAngle))
                    {
                        JoystickControll(3);
                        HandleCameraRotate(3, angle);
                    }
                    else if (angle > DownRightAngle && angle <= 180f)
                    {
                        JoystickControll(40);
                        HandleCameraRotate(-4, angle);
                    }
                    else if (angle > -180f && angle < DownLeftAngle)
                    {
                        JoystickControll(41);
                        HandleCameraRotate(4, angle);
                    }
                }
                else
                {
                    // Below the threshold the angle goes unused: walking stops, the timeline
                    // pauses and the camera rotation is cancelled.
                    JoystickControll(5);
                    HandleCameraRotate(5, angle);
                }
            }
            else
            {
                // While locked only the side zones act, always with the full ±88 turn regardless
                // of reachedDown.
                if (angle >= MiddleLeftAngle && angle < UpLeftAngle)
                {
                    MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, -MaxCameraAngle });
                }
                else if (angle > UpRightAngle && angle <= MiddleRightAngle)
                {
                    MsgCenter.Call(this, "CameraController_Rotate", new float[] { 1, MaxCameraAngle });
                }
            }
        }

        private void OnMoveEnd()
        {
            // Ending a move stops walking and camera rotation but leaves the timeline and
            // ControlState as they were.
            MsgCenter.Call(this, "Character_Move", false);
            MsgCenter.Call(this, "CameraController_CancelRotate");
        }

        public void OnMoveStart()
        {
            if (AutoLockJoystickComponent == null)
            {
                return;
            }
            autoplayLocked = AutoLockJoystickComponent.Locked;
        }

        void OnUnlock()
        {
            // Routes through MsgCenter back into OnControll, so the LockFollowPath value is
            // matched by JoystickControll's switch.
            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);
        }

        void OnTouchUp()
        {
            if (AutoLockJoystickComponent == null)
            {
                return;
            }

            autoplayLocked = AutoLockJoystickComponent.Locked;

            // The flag is refreshed first; the LockFollowPath command is sent only when the
            // joystick is not locked.
            if (autoplayLocked)
            {
                return;
            }

            MsgCenter.Call(this, "JoystickModule_OnControll", (int)OperationType.LockFollowPath);
        }
    }
}
