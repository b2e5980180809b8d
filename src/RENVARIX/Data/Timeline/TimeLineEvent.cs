namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// One timeline event of a video (VideoExtraInfo.tl_evts): it is active while the video time
    /// is between minTime and maxTime; process_type names its processor.
    /// </summary>
    public class TimeLineEvent
    {
        public string process_type;
        public float key_time;
        public float span_time;
        public float minTime;
        public float maxTime;
        public bool forward_flag;
        public string evt_name;
        /// <summary>
        /// The processor's payload as parsed from the JSON (a JArray for a list).
        /// </summary>
        public object ext_value;
    }
}
