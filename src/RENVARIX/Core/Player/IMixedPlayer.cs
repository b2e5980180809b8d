namespace RENVARIX.Core.Player
{
    /// <summary>
    /// 混合播放器接口 (pictures and videos). Times are in seconds.
    /// </summary>
    public interface IMixedPlayer
    {
        float CurTime { get; }
        float DurationTime { get; }

        bool OpenFile(string path);
        void Pause();
        void Play();
        void Resume();
        /// <summary>
        /// 拖动; the video player takes a boxed float (seconds).
        /// </summary>
        void Seek(object sec);
        void Stop();
        void SetMute(bool f);
    }
}
