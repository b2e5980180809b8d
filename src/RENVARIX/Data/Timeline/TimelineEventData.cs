/*
 * Payload classes for timeline events. Each derives from a base that carries a localPosition float
 * array; one adds mixed-video playback data and the other a string type.
 */
namespace RENVARIX.Data.Timeline
{
    public class TimelineEventDataPositionBase
    {
        public float[] localPosition;
    }
    public class TimelineEventDataMixVideo : TimelineEventDataPositionBase
    {
        public int curIndex;
        public bool reOpen;
        public PlayerTimelineEventType eventType;
        public VPlayerMixData[] data;
    }

    public class TimelineEventDataGameEntry : TimelineEventDataPositionBase
    {
        public string type;
    }
}
