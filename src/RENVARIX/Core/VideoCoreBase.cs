/*
 * Gives video behaviours direct fields holding the shared ModuleMgr and DataProxy singleton
 * instances, resolved at construction.
 */
using RENVARIX.Data;
using RENVARIX.Module;
using UnityEngine;
namespace RENVARIX.Core
{
    /// <summary>
    /// 视频核心类
    /// </summary>
    public class VideoCoreBase : MonoBehaviour
    {
        public ModuleMgr moduleMgr = Singleton<ModuleMgr>.Instance;
        public DataProxy data = Singleton<DataProxy>.Instance;
    }
}
