/*
 * Loader for the "CrazyBall" scene: Execute adds it on top of the current scene, and UnLoad
 * removes it and restores the scenic flow.
 */
using UnityEngine;
using RENVARIX.Data;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载音乐游戏
/// </summary>
namespace RENVARIX.Loading
{
    public class LoadingGameBall : LoadingBase
    {
        public LoadingGameBall() { }

        public override void Execute()
        {
            Debug.Log("暂停当前场景");
            SceneManager.LoadSceneAsync("CrazyBall", LoadSceneMode.Additive);
        }

        public override void UnLoad()
        {
            SceneManager.UnloadSceneAsync("CrazyBall");
            // The return message copies para from the current message before ChangeSceneAndAction
            // overwrites it. Passing false lets Switcher record the message without creating
            // another loader, and the main UI is then shown again.
            MsgBetweenUnityAndNative tmsg = new MsgBetweenUnityAndNative() { type1 = "EnterScenic", type2 = "GoScenicBeginVideo", para = Switcher.msgObjectFromNative.para };
            Singleton<DataProxy>.Instance.enterScenicPara.previousScene = string.Empty;
            string unityEnterScenicHandleResult = Newtonsoft.Json.JsonConvert.SerializeObject(tmsg);
            Switcher.ChangeSceneAndAction(unityEnterScenicHandleResult, false);
            MsgCenter.Call(this, "GameObjectHandler_ShowAllMainUI", true);
        }
    }
}
