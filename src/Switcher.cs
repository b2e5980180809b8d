/*
 * Bridges the Android host and the Unity scenes. While enter is true, the persistent object pulls
 * the start message from Android whenever the app regains focus. It hands that message to
 * ChangeSceneAndAction, which parses it into msgObjectFromNative and drops it if it equals
 * currentMsg. Otherwise it echoes the message back and, unless told not to, runs the LoadingBase
 * subclass named after type1. Static members let loaders read the current message and send replies
 * or share requests through ReturnToAndroid.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using RENVARIX.Data;
using RENVARIX.Loading;
using RENVARIX.Module;
using RENVARIX.UI;
using Newtonsoft.Json;
using System.Collections;
using System;

public class Switcher : MonoBehaviour
{
    public long testScenicID = 1;
    /// <summary>
    /// Replaced on every ChangeSceneAndAction call; the loaders read type2 and para from it.
    /// </summary>
    public static MsgBetweenUnityAndNative msgObjectFromNative = new MsgBetweenUnityAndNative();
    private string msgStringFromNative = string.Empty;
    public static string transValue1;
    /// <summary>
    /// Raw text of the last accepted message; an identical string is ignored.
    /// </summary>
    public static string currentMsg = string.Empty;
    public SwitchType testSwitchType = SwitchType.Roaming;
    public bool enter = true;
    public static bool useNativeTestTimeline = false;

    private void Awake()
    {
        // Survives scene loads, including the single-mode loads done by the loaders, so focus
        // events keep arriving.
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 30;
        AndroidStatusBar.dimmed = false;

        Input.gyro.enabled = true;

        Singleton<ModuleMgr>.Instance.CreateModule("UserTaskModule");
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus || !enter)
            return;

        msgStringFromNative = UnityAndroidUtil.CallAndroid<string>("GetStartUnityMsg", string.Empty);
        ChangeSceneAndAction(msgStringFromNative);
    }

    public static void ReturnToAndroid(MsgBetweenUnityAndNative msg = null)
    {
        string strMsgBetweenUnityAndNative = string.Empty;
        if (msg != null)
        {
            strMsgBetweenUnityAndNative = JsonUtility.ToJson(msg);
        }

        UnityAndroidUtil.CallAndroid<string>("returnAndroidNormal", strMsgBetweenUnityAndNative);
    }

    /// <summary>
    /// 处理来自Android的消息并切换场景
    /// </summary>
    /// <param name="strMsgBetweenUnityAndNative"></param>
    /// <param name="loadScene"></param>
    public static void ChangeSceneAndAction(string strMsgBetweenUnityAndNative, bool loadScene = true)
    {
        // Orientation is handled before the duplicate check, so a repeated EnterScenic message
        // still forces landscape when IsLandscape is set.
        msgObjectFromNative = JsonUtility.FromJson<MsgBetweenUnityAndNative>(strMsgBetweenUnityAndNative);

        if (msgObjectFromNative != null && msgObjectFromNative.type1 == "EnterScenic" && Singleton<ScreenOriginChanger>.Instance.IsLandscape)
        {
            Screen.orientation = ScreenOrientation.Landscape;
            AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
        }

        if (currentMsg.Equals(strMsgBetweenUnityAndNative))
        {
            Debug.Log("currentMsg.Equals(strMsgBetweenUnityAndNative)");
            return;
        }
        // currentMsg is updated before the null check, so even a message that fails to parse is
        // remembered, and a repeat of it is ignored.
        currentMsg = strMsgBetweenUnityAndNative;
        UnityAndroidUtil.CallAndroid<string>("SetStartUnityMsg", currentMsg);

        if (msgObjectFromNative == null)
        {
            Debug.Log("msgObjectFromNative==null");
            return;
        }

        // With loadScene false the message is only recorded; the game loaders' UnLoad uses this to
        // return without starting a new loader.
        if (loadScene)
        {
            // The loader is found by name, so "EnterScenic" maps to
            // RENVARIX.Loading.LoadingEnterScenic. An unknown type1 makes Type.GetType return null
            // and CreateInstance throw.
            LoadingBase loading = Activator.CreateInstance(Type.GetType("RENVARIX.Loading.Loading" + msgObjectFromNative.type1)) as LoadingBase;
            loading.Execute();
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="type"></param>
    /// <param name="url"></param>
    public static void Share(ShareType type, string url)
    {
        ReturnToAndroid(new MsgBetweenUnityAndNative() { type1 = "Share", type2 = type.ToString(), para = url });
    }

    /// <summary>
    /// (首页 -> 进入景区) (进入景区 -> 返回首页)
    /// </summary>
    /// <param name="sceneName"></param>
    public static void ReloadScene(string sceneName)
    {
        CoroutineMgr.Start(ReloadSceneA(sceneName));
    }

    static IEnumerator ReloadSceneA(string sceneName)
    {
        // Waits until the unload finishes plus one more frame before adding the scene back
        // additively, so the old and new copies never coexist.
        AsyncOperation res = SceneManager.UnloadSceneAsync(sceneName);
        while (!res.isDone)
        {
            yield return 0;
        }
        yield return 0;
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    }
}
