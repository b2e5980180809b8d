/*
 * Loader for the "Stack" scene: Execute loads it additively over the current scene, and UnLoad
 * unloads it and returns to the scenic flow.
 */
using UnityEngine;
using RENVARIX.Data;
using RENVARIX.UI;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载音乐游戏
/// </summary>
namespace RENVARIX.Loading
{
    public class LoadingGameStack : LoadingBase
    {
        public LoadingGameStack() { }

        public override void Execute()
        {
            Debug.Log("暂停当前场景");
            SceneManager.LoadSceneAsync("Stack", LoadSceneMode.Additive);
        }

        public override void UnLoad()
        {
            SceneManager.UnloadSceneAsync("Stack");
            Singleton<DataProxy>.Instance.enterScenicPara.previousScene = string.Empty;
            // previousScene is cleared before the return message is built from the current para.
            // ChangeSceneAndAction with false only records and echoes it, so no scene is loaded.
            MsgBetweenUnityAndNative tmsg = new MsgBetweenUnityAndNative() { type1 = "EnterScenic", type2 = "GoScenicBeginVideo", para = Switcher.msgObjectFromNative.para };
            string unityEnterScenicHandleResult = Newtonsoft.Json.JsonConvert.SerializeObject(tmsg);
            Switcher.ChangeSceneAndAction(unityEnterScenicHandleResult, false);
            MsgCenter.Call(this, "GameObjectHandler_ShowAllMainUI", true);
        }
    }
}
