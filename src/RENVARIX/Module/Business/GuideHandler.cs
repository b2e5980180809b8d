/*
 * Opens the guide panel on layer 5 the first time the module is registered, then stores a
 * PlayerPrefs flag so later runs skip it.
 */
using UnityEngine;
using RENVARIX.UI;

namespace RENVARIX.Module.Business
{
    public class GuideHandler : BaseModule
    {
        private int isFirstTime;
        public GuideHandler()
        {
        }

        public override void UnRegister()
        {
        }

        public override void Register()
        {
            // A missing key reads as 0, meaning the guide has not been shown yet.
            isFirstTime = PlayerPrefs.GetInt("isFirstTime", 0);
            if (isFirstTime == 0)
            {
                Singleton<UIMgr>.Instance.Open("UIGuidePanel", null, UILayer.Layer5);
                isFirstTime = 1;
                PlayerPrefs.SetInt("isFirstTime", isFirstTime);
            }
        }
    }
}
