/*
 * Sample startup showing the order of framework calls. ModuleC is initialized first, then
 * ModuleManager is initialized with a name and asked to create ModuleA and ModuleB with no
 * arguments. ModuleC exposes an event that DoSomething raises.
 */
using UnityEngine;

namespace SGF.Module.Example
{
    public class Example_Module : MonoBehaviour
    {
        private void Start()
        {
            SGF.Module.Framework.ServiceModule<ModuleC>.Instance.Init();
            SGF.Module.Framework.ServiceModule<SGF.Module.Framework.ModuleManager>.Instance.Init("Snaker.Service.Core.Example");
            SGF.Module.Framework.ServiceModule<SGF.Module.Framework.ModuleManager>.Instance.CreateModule("ModuleA", null);
            SGF.Module.Framework.ServiceModule<SGF.Module.Framework.ModuleManager>.Instance.CreateModule("ModuleB", null);
        }
    }

    public class ModuleC : SGF.Module.Framework.ServiceModule<ModuleC>
    {
        public void Init()
        {
        }
        public SGF.Module.Framework.ModuleEvent onEvent = new SGF.Module.Framework.ModuleEvent();

        public void DoSomething()
        {
            // Passes null as the payload to every listener, so listeners must tolerate a null
            // argument.
            onEvent.Invoke(null);
        }
    }
}
