using System.Collections.Generic;

/// <summary>
/// 随机短视频列表 (short-videos/random answer)
/// </summary>
public class ResponseData
{
    public List<ShortData> data;
}
