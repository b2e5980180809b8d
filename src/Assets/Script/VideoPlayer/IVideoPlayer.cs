namespace Assets.Script.VideoPlayer
{
    /// <summary>
    /// 全景视频播放器接口 (AVProPlayer_All, AVProVideoPlayer). Times are in seconds.
    /// </summary>
    public interface IVideoPlayer
    {
        /// <summary>
        /// 视频时长; 0 until the media info is read.
        /// </summary>
        float DurationTime { get; }
        /// <summary>
        /// 是否缓冲中
        /// </summary>
        bool IsBuffer { get; }
        /// <summary>
        /// 是否拖动中
        /// </summary>
        bool IsSeek { get; }
        /// <summary>
        /// 当前播放时间
        /// </summary>
        float CurTime { get; }
        string VideoName { get; }

        /// <summary>
        /// 正向播放
        /// </summary>
        void Play();
        /// <summary>
        /// 暂停播放
        /// </summary>
        void Pause();
        /// <summary>
        /// 停止播放
        /// </summary>
        void Stop();
        /// <summary>
        /// 反向播放
        /// </summary>
        void Rewind();
        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sec">单位（秒）</param>
        void Seek(float sec);
        void SetSpeed(float spd);
        bool CanPlay();
        /// <summary>
        /// Opens a clip; path2 is the reversed clip, empty for a single clip.
        /// </summary>
        bool OpenPath(string path, string path2);
    }
}
