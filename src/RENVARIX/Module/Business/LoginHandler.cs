/*
 * Registers a handler for the LoginHandler_GetLoginInfo message on Register and removes it on
 * UnRegister. The handler ignores its payload and only writes a log line.
 */
using Animancer;
using UnityEngine;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class LoginHandler : BaseModule
    {
        public LoginHandler()
        {
        }

        private void GetLoginInfo(object obj)
        {
            Debug.Log("MMMMMMLogin");
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "LoginHandler_GetLoginInfo", GetLoginInfo);
        }

        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "LoginHandler_GetLoginInfo", GetLoginInfo);
        }
    }
}
