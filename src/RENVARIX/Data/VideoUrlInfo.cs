namespace RENVARIX.Data
{
    /// <summary>
    /// 视频地址测试数据 (TestUsedData.testUrlInfo); nothing reads its members. The app's video
    /// urls are NVideoInfo.
    /// </summary>
    public class VideoUrlInfo
    {
    }
}
