/// <summary>
/// 启动类型 (test start info)
/// </summary>
public enum SwitchType
{
    Roaming,
    HomeVideo,
    ShortVideo
}
