namespace RENVARIX.Loading
{
    /// <summary>
    /// 加载策略接口
    /// </summary>
    public abstract class LoadingBase
    {
        /// <summary>
        /// 执行方法
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// The default does nothing. The additive mini-game loaders override it to unload their
        /// scene.
        /// </summary>
        public virtual void UnLoad() { }
    }
}
