namespace SGF.Module.Framework
{
    /// <summary>
    /// 服务模块基类: one instance per type, created on the first use of Instance.
    /// </summary>
    public abstract class ServiceModule<T> : Module where T : ServiceModule<T>, new()
    {
        private static T ms_instance = default(T);

        public static T Instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new T();
                }
                return ms_instance;
            }
        }
    }
}
