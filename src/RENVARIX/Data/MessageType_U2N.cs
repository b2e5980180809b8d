namespace RENVARIX.Data
{
    /// <summary>
    /// Unity发给原生的消息类型 (MsgBetweenUnityAndNative.type1, by name).
    /// </summary>
    public enum MessageType_U2N
    {
        ChangeH5Page,
        EnterScenic
    }
}
