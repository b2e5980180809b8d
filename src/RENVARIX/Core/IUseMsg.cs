namespace RENVARIX.Core
{
    /// <summary>
    /// 使用消息的组件: registers and removes its MsgCenter handlers.
    /// </summary>
    public interface IUseMsg
    {
        void RegisterMsg();
        void UnRegisterMsg();
    }
}
