namespace RENVARIX.Core
{
    /// <summary>
    /// 摇杆操作码, sent as int with "JoystickModule_OnControll" (see JoystickModule.JoystickControll).
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 向前走: walk forward and play the timeline up.
        /// </summary>
        Joystick = 1,
        /// <summary>
        /// 松开摇杆: stop walking and pause, as a release of the stick does when it is not locked.
        /// </summary>
        LockFollowPath = 5
    }
}
