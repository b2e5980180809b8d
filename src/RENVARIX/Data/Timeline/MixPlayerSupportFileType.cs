/*
 * Names the two kinds of file the mix player takes, Picture and Video, numbered 0 and 1 in
 * declaration order.
 */
namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 混合播放器支持的文件类型
    /// </summary>
    public enum MixPlayerSupportFileType
    {
        Picture,
        Video
    }
}
