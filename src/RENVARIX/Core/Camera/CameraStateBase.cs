/*
 * Reads a float pair: a positive first value enables rotation, and the second value is the target
 * angle.
 */
using UnityEngine;

namespace RENVARIX.Core.Camera
{
    public class CameraStateBase
    {
        public virtual void RotateCamera(object o, out bool can, out float angle)
        {
            var d = (float[])o;

            can = d[0] > 0 ? true : false;
            angle = d[1];
        }
    }
}
