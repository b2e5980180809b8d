namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 播放器事件类型: 知识视频, 转角图片视频混合, 特写全景视频. PositionLableCreator opens a label by it.
    /// </summary>
    public enum PlayerTimelineEventType
    {
        KnowledgeVideo,
        PositionVideo,
        SpecialVideo
    }
}
