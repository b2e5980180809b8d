/// <summary>
/// Message names used by name (ToString()); the same strings as the MSG constants.
/// </summary>
public enum MsgDefine
{
    ShortVideoMgr_SwitchVideo,
    UserTaskModule_TaskWatchVideo
}
