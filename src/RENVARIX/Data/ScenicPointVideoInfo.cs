namespace RENVARIX.Data
{
    /// <summary>
    /// Where a scenic point is on the route: its video and the time in that video.
    /// </summary>
    public class ScenicPointVideoInfo
    {
        public long video_id;
        public float video_time;
    }
}
