namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 导游语音事件: one item of an audio event's ext_value. id is the voice package, key the
    /// voice's name in it.
    /// </summary>
    public class TimelineEventDataAudio
    {
        public long id;
        public string key;
    }
}
