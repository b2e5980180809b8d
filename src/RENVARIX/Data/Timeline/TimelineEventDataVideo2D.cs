namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 知识视频事件: one item of a Video2D event's ext_value.
    /// </summary>
    public class TimelineEventDataVideo2D
    {
        public string videoImg;
        public string videoName;
        public string videoPath;
        public float videoDuration;
    }
}
