/// <summary>
/// 可选中的景点语音项
/// </summary>
public interface ISelectItemGuideVoicePoint
{
    void Select();
}
