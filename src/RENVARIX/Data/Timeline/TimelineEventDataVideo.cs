namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 路口分支: one branch of a SwitchVideo event. A negative targetVideoID is a reverse road.
    /// </summary>
    public class TimelineEventDataVideo : TimelineEventDataPositionBase
    {
        public long targetVideoID;
        /// <summary>
        /// 热度 0 ~ 100; 0 shows a random 80 ~ 90.
        /// </summary>
        public int hot;
    }
}
