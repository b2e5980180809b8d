namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 小游戏类型; TimelineEventDataGameEntry.type holds the member name.
    /// </summary>
    public enum MiniGameType
    {
        CrazyBall,
        Stack
    }
}
