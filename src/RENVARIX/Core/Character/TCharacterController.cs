using UnityEngine;
using RENVARIX.Core.Character;

namespace RENVARIX.Core.Character
{
    public class CharacterState_BackState : CharacterStateBase
    {
        public override void RotateCharacter(Transform Character, object o, Quaternion qForward, Quaternion qBackLeft, Quaternion qBackRight)
        {
            // Expects a bool array of at least two items: left flag, then right flag.
            var d = (bool[])o;
            bool singleLeft = d[0];
            bool singleRight = d[1];
            float camEuler = Character.parent.eulerAngles.y;
            // Left takes qForward, right takes qBackLeft, and neither takes qBackRight.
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
            // Same mapping as the back state: left, right, else.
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
        /// Maximum degrees turned per call.
        /// </summary>
        protected const float rotateFactor = 8f;//角色旋转因子

        public abstract void RotateCharacter(Transform Character, object o, Quaternion qForward, Quaternion qBackLeft, Quaternion qBackRight);//旋转多态方法
        public void Move(Animator Controller, object o)
        {
            bool d = (bool)o;
            // A missing animator is skipped without error.
            if (Controller)
            {
                Controller.SetBool("ParaMove", d);
            }//角色移动动画
        }
        
    }
}
