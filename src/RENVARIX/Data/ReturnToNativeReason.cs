namespace RENVARIX.Data
{
    /// <summary>
    /// 返回原生的原因, sent by name (MsgBetweenUnityAndNative.type2 or returnAndroidNormal).
    /// </summary>
    public enum ReturnToNativeReason
    {
        GoScenicBeginVideo,
        QuitApplication
    }
}
