using UnityEngine;
using RENVARIX.Data;

/// <summary>
/// Goes back from a scenic short video to the home video list.
/// </summary>
public class HomeSwitcher : MonoBehaviour
{
    public void GoVideoList()
    {
        Switcher.ChangeSceneAndAction(JsonUtility.ToJson(new MsgBetweenUnityAndNative() { type1 = "ShortVideo", type2 = "Home", para = string.Empty }));
    }
}
