using SGF.Module.Framework;
using UnityEngine;

namespace SGF
{
    // Framework 的全局事件
    public static class GlobalEvent
    {
        // 登录事件:服务器告诉客户端是否登录成功
        public static ModuleEvent<bool> onLogin = new ModuleEvent<bool>();
    }
}
