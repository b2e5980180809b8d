/// <summary>
/// 短视频信息 (the feed item): ShortVideoInfo's fields plus the mesh type (1 sphere, 2 plane).
/// </summary>
public class ShortData : ShortVideoInfo
{
    public int type;
}
