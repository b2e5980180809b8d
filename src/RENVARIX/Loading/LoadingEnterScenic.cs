/*
 * Loader for "EnterScenic" messages. Execute parses the message's para JSON into
 * DataProxy.enterScenicPara and calls ClearAB. It then re-initialises UIMgr, opens the enter-scene
 * loading panel and loads build index 1 asynchronously in single mode, which replaces the scenes
 * currently loaded.
 */
using RENVARIX.Data;
using RENVARIX.UI;
/// <summary>
/// 加载场景
/// </summary>
namespace RENVARIX.Loading
{
    /// <summary>
    /// LoadingEnterScenic
    /// </summary>
    public class LoadingEnterScenic : LoadingBase
    {
        public LoadingEnterScenic() { }

        public override void Execute()
        {
            DataProxy dataProxy = Singleton<DataProxy>.Instance;
            dataProxy.enterScenicPara =  Newtonsoft.Json.JsonConvert.DeserializeObject<EnterScenicPara>(Switcher.msgObjectFromNative.para);

            dataProxy.ClearAB();


            Singleton<UIMgr>.Instance.Init();
            UILoadingPanel.Open(LoadingPanelType.EnterScene, "等待一下~加载中...");
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
        }
    }

}
