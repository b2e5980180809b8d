using RENVARIX.Data.Timeline;

namespace RENVARIX.Core.Timeline.Event
{
    /// <summary>
    /// 时间轴事件处理器, one per process_type. TimelineEventProcessor creates it by class name, so
    /// an implementation needs a public parameterless constructor.
    /// </summary>
    public interface ITimelineEventProcessor
    {
        /// <summary>
        /// 进入事件范围
        /// </summary>
        void OnEnterEvent(TimeLineEvent evt);
        /// <summary>
        /// 离开事件范围
        /// </summary>
        void OnExitEvent(TimeLineEvent evt);
    }
}
