/*
 * Keeps two characters, one per camera rig, and drives the active one's facing and move animation
 * from messages. TurnForward picks state, animator and transform by index, 0 forward and 1
 * backward. It has to run after Start, which builds stateCache, and before Move or RotateCharacter
 * use the picked fields. InitRotation derives three target rotations from the active character's
 * parent, and RotateCharacter hands them to the state, which turns the character toward one of
 * them based on a bool pair. Both state classes share the same rotation code.
 */
using System;
using UnityEngine;
using RENVARIX.Core.Character;

namespace RENVARIX.Core.Character
{
    public class CharacterState_BackState : CharacterStateBase
    {
        public override void RotateCharacter(Transform Character, object o, Quaternion qForward, Quaternion qBackLeft, Quaternion qBackRight)
        {
            // The payload must be a bool array with at least two entries. First true gives
            // qForward, else second true gives qBackLeft, and neither gives qBackRight. Each call
            // turns at most 8°, so a 180° turn needs 23 calls.
            var d = (bool[])o;
            bool singleLeft = d[0];
            bool singleRight = d[1];
            float camEuler = Character.parent.eulerAngles.y;
            if (singleLeft == true)
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qForward, rotateFactor);
            }
            else if (singleRight == true)
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qBackLeft, rotateFactor);
            }
            else
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qBackRight, rotateFactor);
            }

        }
    }
}
namespace RENVARIX.Core.Character
{
    public class CharacterState_ForwardState : CharacterStateBase
    {
        public override void RotateCharacter(Transform Character, object o, Quaternion qForward, Quaternion qBackLeft, Quaternion qBackRight)
        {
            // Same bool-pair mapping and step size as the backward state.
            var d = (bool[])o;
            bool singleLeft = d[0];
            bool singleRight = d[1];
            float camEuler = Character.parent.eulerAngles.y;
            if (singleLeft == true)
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qForward, rotateFactor);
            }
            else if (singleRight == true)
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qBackLeft, rotateFactor);
            }
            else
            {
                Character.rotation = Quaternion.RotateTowards(Character.rotation, qBackRight, rotateFactor);
            }

        }
    }
}
namespace RENVARIX.Core.Character
{
    public abstract class CharacterStateBase
    {
        /// <summary>
        /// Degrees per RotateCharacter call in RotateTowards.
        /// </summary>
        protected const float rotateFactor = 8f;//角色旋转因子

        public abstract void RotateCharacter(Transform Character, object o, Quaternion qForward, Quaternion qBackLeft, Quaternion qBackRight);//旋转多态方法
        /// <summary>
        /// The payload must be a boxed bool. A missing animator is skipped.
        /// </summary>
        public void Move(Animator Controller, object o)
        {
            bool d = (bool)o;
            if (Controller)
            {
                Controller.SetBool("ParaMove", d);
            }//角色移动动画
        }
        
    }

    public class TCharacterController : VideoCoreBase, ITurnState, IUseMsg
    {
        private Transform character;//角色對象
        private Animator animator;//角色動畫控制器
        private CharacterStateBase state;//當前狀態
        private CharacterStateBase[] stateCache;//角色狀態緩存
        private Quaternion qForward;//往前角色朝向
        private Quaternion qBackLeft;//往左角色朝向
        private Quaternion qBackRight;//往右角色朝向
        private Animator[] charAnimator;//攝像機數組下第一個對象動畫控制器
        private Transform[] charTransform;//攝像機下第一個對象transform



        /// <summary>
        /// Built on first access from GameObjectLoader, using the first child under each character
        /// object. GetComponent can yield null here, which SetAniSpeed checks.
        /// </summary>
        public Animator[] CharAnimator
        {
            get
            {
                if (charAnimator == null)
                {
                    RENVARIX.Module.Business.GameObjectLoader goLoader = moduleMgr.GetModule("GameObjectLoader") as RENVARIX.Module.Business.GameObjectLoader;
                    charAnimator = new Animator[2];
                    charAnimator[0] = goLoader.forwardChar.transform.GetChild(0).GetComponent<Animator>();
                    charAnimator[1] = goLoader.backwardChar.transform.GetChild(0).GetComponent<Animator>();
                }
                return charAnimator;
            }
        }

        public Transform[] CharTransform
        {
            get
            {
                if (charTransform == null)
                {
                    RENVARIX.Module.Business.GameObjectLoader goLoader = moduleMgr.GetModule("GameObjectLoader") as RENVARIX.Module.Business.GameObjectLoader;
                    charTransform = new Transform[2];
                    charTransform[0] = goLoader.forwardChar.transform.GetChild(0);
                    charTransform[1] = goLoader.backwardChar.transform.GetChild(0);
                }
                return charTransform;
            }
        }

        #region Public

        /// <summary>
        /// 當前控制器
        /// </summary>
        public Animator Controller
        {
            get
            {
                return animator;
            }
        }

        /// <summary>
        /// 當前角色
        /// </summary>
        public Transform Character
        {
            get
            {
                return character;
            }
        }

        #endregion

        private void Awake()
        {
            // Registered in Awake and removed in OnDestroy, so handlers stay active while the
            // component is disabled.
            RegisterMsg();
        }

        private void OnDestroy()
        {
            UnRegisterMsg();
        }

        private void Start()
        {
            stateCache = new CharacterStateBase[] { new CharacterState_ForwardState(), new CharacterState_BackState() };
        }

        public void TurnForward(bool forward)
        {
            // Reads stateCache, which exists only after Start has run.
            this.state = forward ? stateCache[0] : stateCache[1];
            this.animator = forward ? CharAnimator[0] : CharAnimator[1];
            this.character = forward ? CharTransform[0] : CharTransform[1];
        }

        public void InitRotation(System.Object data)
        {
            // The payload must be a boxed bool. The two back rotations face the parent's back
            // nudged by ±0.02 on world z, with the sides swapped when it is false. With parent
            // forward (1,0,0) and true, qBackLeft looks along (-1,0,-0.02), about 1.1° off
            // straight back.
            bool zOffset = (bool)data;
            if (zOffset == true)
            {
                qForward = Quaternion.LookRotation(Character.parent.forward);
                qBackLeft = Quaternion.LookRotation((-Character.parent.forward) + new Vector3(0, 0, -0.02f));
                qBackRight = Quaternion.LookRotation((-Character.parent.forward) + new Vector3(0, 0, 0.02f));
            }
            else
            {
                qForward = Quaternion.LookRotation(Character.parent.forward);
                qBackLeft = Quaternion.LookRotation((-Character.parent.forward) + new Vector3(0, 0, 0.02f));
                qBackRight = Quaternion.LookRotation((-Character.parent.forward) + new Vector3(0, 0, -0.02f));
            }
        }

        public void Move(System.Object o)
        {
            // Uses the state chosen by TurnForward; before the first TurnForward, state is still
            // null.
            state.Move(Controller, o);
        }

        public void RotateCharacter(System.Object o)
        {
            state.RotateCharacter(Character, o, qForward, qBackLeft, qBackRight);
        }

        public void SetAniSpeed(System.Object o)
        {
            // The payload must be a boxed float; a boxed double or int throws on unboxing. Both
            // animators get the value regardless of direction.
            float speed = (float)o;
            if (CharAnimator[0] != null)
            {
                CharAnimator[0].SetFloat("aniSpeed", speed);
            }
            if (CharAnimator[1] != null)
            {
                CharAnimator[1].SetFloat("aniSpeed", speed);
            }
        }

        #region Msg

        public void RegisterMsg()
        {
            MsgCenter.RegisterMsg(this, MSG.TCharacter_InitRota, InitRotation);
            MsgCenter.RegisterMsg(this, MSG.Character_Move, Move);
            MsgCenter.RegisterMsg(this, MSG.Character_RotateCharacter, RotateCharacter);
            MsgCenter.RegisterMsg(this, MSG.Character_SetAniSpeed, SetAniSpeed);
        }

        public void UnRegisterMsg()
        {
            MsgCenter.UnRegisterMsg(this, MSG.TCharacter_InitRota, InitRotation);
            MsgCenter.UnRegisterMsg(this, MSG.Character_Move, Move);
            MsgCenter.UnRegisterMsg(this, MSG.Character_RotateCharacter, RotateCharacter);
            MsgCenter.UnRegisterMsg(this, MSG.Character_SetAniSpeed, SetAniSpeed);
        }
        #endregion
    }
}
