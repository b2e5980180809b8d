namespace RENVARIX.Core.Timeline
{
    /// <summary>
    /// Timeline播放器接口: TLController opens a road's timeline and sets its time from the video.
    /// </summary>
    public interface ITimelinePlayer
    {
        /// <summary>
        /// 当前时间(秒); setting it poses the bound objects at once.
        /// </summary>
        double CurTime { get; set; }

        /// <summary>
        /// 读取Timeline资源包
        /// </summary>
        void OpenPath(string path);
    }
}
