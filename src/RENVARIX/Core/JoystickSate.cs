namespace RENVARIX.Core
{
    /// <summary>
    /// 摇杆状态 (TLController.ControlState): walking forward, walking back, or stopped.
    /// </summary>
    public enum JoystickSate
    {
        Up,
        Down,
        Stop
    }
}
