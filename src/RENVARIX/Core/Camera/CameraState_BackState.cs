/*
 * Camera state for the backward view; it reads the float pair exactly as CameraStateBase does.
 */
using UnityEngine;

namespace RENVARIX.Core.Camera
{
    public class CameraState_BackState : CameraStateBase
    {
        public override void RotateCamera(object o, out bool can, out float angle)
        {
            var d = (float[])o;

            can = d[0] > 0 ? true : false;
            angle = d[1];
        }
    }
}
