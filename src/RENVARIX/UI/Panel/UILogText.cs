/*
 * Logs "InitPanel" when the panel is initialised and "Awake" when Unity wakes it, and does nothing
 * else.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Core;
using RENVARIX.Core.Camera;
using RENVARIX.Data;
using RENVARIX.UI.Panel;

namespace RENVARIX.UI.Panel
{
    
    public class UILogText : BasePanel
    {
        public override void InitPanel(object o)
        {
            Debug.Log("InitPanel");
        }

        void Awake()
        {
            Debug.Log("Awake");
        }


    }
}
