/*
 * Defines string constants whose values equal their own names, except
 * GuideVoiceHandler_PlaySelectVoice, and all values are distinct. Each name is a prefix, an
 * underscore and an action word. As const fields, their values are copied into any code that uses
 * them at compile time, so a changed value needs that code rebuilt.
 */
using UnityEngine;

public class MSG
{
    public const string Character_Move = "Character_Move";
    public const string Character_SetAniSpeed = "Character_SetAniSpeed";
    public const string Character_RotateCharacter = "Character_RotateCharacter";
    public const string AreaClickForUISwitchModule_HideMainUI = "AreaClickForUISwitchModule_HideMainUI";
    public const string TimelineController_GoUp = "TimelineController_GoUp";
    public const string TimelineController_Pause = "TimelineController_Pause";
    public const string TimelineController_GoDown = "TimelineController_GoDown";
    public const string ShortVideoMgr_SwitchVideo = "ShortVideoMgr_SwitchVideo";
    public const string ShortVideoMgr_OpenLogoVideo = "ShortVideoMgr_OpenLogoVideo";
    public const string TimelineController_Turn = "TimelineController_Turn";
    public const string TimelineController_OpenPath = "TimelineController_OpenPath";
    public const string TimelineController_OpenSeek = "TimelineController_OpenSeek";
    public const string UIVoiceListPanel_PlaySelectVoice = "UIVoiceListPanel_PlaySelectVoice";
    public const string AllPanel_HidePriceInfo = "AllPanel_HidePriceInfo";
    public const string AllPanel_AutoHide = "AllPanel_AutoHide";
    public const string TCharacter_InitRota = "TCharacter_InitRota";
    public const string UIVoiceListPanel_SetCurrentEventVoiceData = "UIVoiceListPanel_SetCurrentEventVoiceData";
    public const string GuideVoiceHandler_SetCurrentEventVoiceData = "GuideVoiceHandler_SetCurrentEventVoiceData";
    /// <summary>
    /// Its value ends in PlaySelectPackage, not PlaySelectVoice, so code that matches the literal
    /// text of the field name will not meet this constant's value.
    /// </summary>
    public const string GuideVoiceHandler_PlaySelectVoice = "GuideVoiceHandler_PlaySelectPackage";
    public const string UIGuideVoicePanel_SetCurrentPackageItem = "UIGuideVoicePanel_SetCurrentPackageItem";
    public const string UIGuideVoicePanel_ShowVoiceList = "UIGuideVoicePanel_ShowVoiceList";
    /// <summary>
    /// Joystick entries come under several prefixes: JoystickModule, JoystickAutoModule,
    /// JoystickManager and AutoLockJoystickComponent.
    /// </summary>
    public const string JoystickModule_InitNewAreaJoystick = "JoystickModule_InitNewAreaJoystick";
    public const string JoystickModule_ShowMapJoystick = "JoystickModule_ShowMapJoystick";
    public const string JoystickModule_InitAreaJoystick = "JoystickModule_InitAreaJoystick";
    public const string JoystickModule_InitJoystick = "JoystickModule_InitJoystick";
    public const string JoystickAutoModule_InitJoystick = "JoystickAutoModule_InitJoystick";
    public const string JoystickModule_HideJoystick = "JoystickModule_HideJoystick";
    public const string JoystickModule_OnControll = "JoystickModule_OnControll";
    public const string UIMainPanel_SetVoiceButtonAutoPlayState = "UIMainPanel_SetVoiceButtonAutoPlayState";
    /// <summary>
    /// TLController and TimelineController are separate prefixes.
    /// </summary>
    public const string TLController_SetPlaySpeed = "TLController_SetPlaySpeed";
    public const string TLController_CheckAutoSwitchVideo = "TLController_CheckAutoSwitchVideo";
    public const string GameObjectHandler_ShowAllMainUI = "GameObjectHandler_ShowAllMainUI";
    public const string GameObjectHandler_ShowAllMainUIWithCameraVisible = "GameObjectHandler_ShowAllMainUIWithCameraVisible";
    public const string UIMainPanel_ShowVoiceTitle = "UIMainPanel_ShowVoiceTitle";
    public const string UIMainPanel_HideVoiceTitle = "UIMainPanel_HideVoiceTitle";
    public const string UIMainPanel_HidePanel = "UIMainPanel_HidePanel";
    public const string UIMainPanel_ShowPanel = "UIMainPanel_ShowPanel";
    public const string AutoLockJoystickComponent_UnLock = "AutoLockJoystickComponent_UnLock";
    public const string PositionLableCreator_CreateLabel = "PositionLableCreator_CreateLabel";
    public const string PositionLableCreator_CloseLabel = "PositionLableCreator_CloseLabel";
    public const string JoystickManager_SwitchType = "JoystickManager_SwitchType";
    public const string VideoSelector_SelectVideoByVideoID = "VideoSelector_SelectVideoByVideoID";
    public const string VideoSelector_SelectVideoByVideoIDSeek = "VideoSelector_SelectVideoByVideoIDSeek";
    public const string UIButtonScenicPoint_ShowScenicPointButton = "UIButtonScenicPoint_ShowScenicPointButton";
    public const string RoadBranchTip_ShowBranchTip = "RoadBranchTip_ShowBranchTip";
    public const string RoadBranchTip_HideBranchTip = "RoadBranchTip_HideBranchTip";
    public const string PayHandler_PayVoice = "PayHandler_PayVoice";
    public const string PayHandler_PayVideo = "PayHandler_PayVideo";
    public const string LoadingPanel_Close = "LoadingPanel_Close";
    public const string LoginHandler_GetLoginInfo = "LoginHandler_GetLoginInfo";
    public const string VideoDownloadHandler_Download = "VideoDownloadHandler_Download";
    /// <summary>
    /// LogToUI is the one name with no prefix and underscore.
    /// </summary>
    public const string LogToUI = "LogToUI";
    public const string CameraController_Rotate = "CameraController_Rotate";
    public const string CameraController_CancelRotate = "CameraController_CancelRotate";
    public const string RoadEndHandle_AddYetScenicPoints = "RoadEndHandle_AddYetScenicPoints";
    public const string RoadEndHandle_OpenRoadEndPanel = "RoadEndHandle_OpenRoadEndPanel";
    public const string UserTaskModule_TaskWatchVideo = "UserTaskModule_TaskWatchVideo";
    public const string UserTaskModule_TaskWatchVideoPanoramic = "UserTaskModule_TaskWatchVideoPanoramic";
    public const string UserTaskModule_TaskBuyVoice = "UserTaskModule_TaskBuyVoice";
    public const string UserTaskModule_TaskBuyVideoPanoramic = "UserTaskModule_TaskBuyVideoPanoramic";
    public const string MapManager_OpenMap = "MapManager_OpenMap";
    public const string MapManager_SwitchMap = "MapManager_SwitchMap";
    public const string ArrowManager_SwitchArrow = "ArrowManager_SwitchArrow";
    public const string GPSRoute_InitMap = "GPSRoute_InitMap";
    public const string GPSRoute_InitScenicPoint = "GPSRoute_InitScenicPoint";
    public const string GPSRoute_ChangeVideoID = "GPSRoute_ChangeVideoID";
}
