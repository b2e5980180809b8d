namespace ELTEFEN.Common
{
    /// <summary>
    /// 缓存池对象: Init when taken from the pool, Release when put back.
    /// </summary>
    public interface IPool
    {
        void Init();
        void Release();
    }
}
