/*
 * String constants naming business modules, each value spelled the same as its constant. Two of
 * them, VideoSelector and VideoDownloadHandler, match classes in RENVARIX.Module.Business.
 * Changing a value here changes every lookup that goes through the constant, while code that
 * writes the name as a literal keeps the old spelling.
 */
namespace RENVARIX.Module
{
    public class DFModule
    {
        public const string PlayerSwitchModule = "PlayerSwitchModule";
        public const string JoystickModule = "JoystickModule";
        public const string AreaClickForUISwitchModule = "AreaClickForUISwitchModule";
        public const string VideoSelector = "VideoSelector";
        public const string LoginHandler = "LoginHandler";
        public const string PayHandler = "PayHandler";
        public const string VideoDownloadHandler = "VideoDownloadHandler";
        public const string ScenicPointButtonHandler = "ScenicPointButtonHandler";
        public const string GPSDataHandler = "GPSDataHandler";
        public const string TourVoiceHandler = "TourVoiceHandler";
        public const string GuideVoiceHandler = "GuideVoiceHandler";
        public const string ScreenOriginHandler = "ScreenOriginHandler";
        /// <summary>
        /// This value keeps the spelling "Lable", and any string lookup must use exactly that
        /// spelling.
        /// </summary>
        public const string PositionLableCreator = "PositionLableCreator";
        public const string GuideHandler = "GuideHandler";
        public const string RoadEndHandler = "RoadEndHandler";
        public const string GameObjectHandler = "GameObjectHandler";
        public const string UserTaskModule = "UserTaskModule";
        public const string GameObjectLoader = "GameObjectLoader";
    }
}
