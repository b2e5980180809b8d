/*
 * Loader for "ShortVideo" messages, choosing by type2. "Home" loads build index 2 synchronously,
 * replacing the current scenes; any other value closes all UI and asks ShortVideoMgr to switch
 * video.
 */
using UnityEngine;
using RENVARIX.UI;

/// <summary>
/// 加载场景
/// </summary>
namespace RENVARIX.Loading
{
    /// <summary>
    /// LoadingShortVideo
    /// </summary>
    public class LoadingShortVideo : LoadingBase
    {
        public LoadingShortVideo() { }

        public override void Execute()
        {
            if (Switcher.msgObjectFromNative.type2.Equals("Home"))
            {
                Debug.Log("Switcher.msgObjectFromNative.type2.Equals('Home')");
                UnityEngine.SceneManagement.SceneManager.LoadScene(2);
            }
            else
            {
                Singleton<UIMgr>.Instance.CloseAll(true);
                // If the switch-video call throws, the loader falls back to loading build index 2,
                // the same as the "Home" path.
                try
                {
                    Debug.Log("Else Try Switcher.msgObjectFromNative.type2.Equals('Home')");
                    MsgCenter.Call(this, "ShortVideoMgr_SwitchVideo");
                }
                catch
                {
                    Debug.Log("Else Catch Switcher.msgObjectFromNative.type2.Equals('Home')");
                    UnityEngine.SceneManagement.SceneManager.LoadScene(2);
                }
            }



        }
    }

}
