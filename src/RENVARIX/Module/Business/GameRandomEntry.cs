/*
 * Module whose Register and UnRegister are empty. It registers no messages and holds no state.
 */
using Animancer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using RENVARIX.Data;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class GameRandomEntry : BaseModule
    {
        public GameRandomEntry()
        {
        }

        public override void Register()
        {
        }

        public override void UnRegister()
        {
        }
    }
}
