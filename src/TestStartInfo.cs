/*
 * Builds a test start message as JSON in the shape Switcher.ChangeSceneAndAction reads, for a
 * chosen SwitchType and scenic id.
 */
using UnityEngine;
using RENVARIX.Data;
using Newtonsoft.Json;

public class TestStartInfo
{
    public TestStartInfo() { }

    public string GetTestStartInfo(SwitchType type, long sid)
    {
        MsgBetweenUnityAndNative msg = null;
        switch (type)
        {
            case SwitchType.Roaming:
                // For Roaming the scenic parameters are serialized first and carried as a JSON
                // string inside para, so the message is JSON nested in JSON.
                EnterScenicPara enterScenicPara = new EnterScenicPara() { ScenicID = sid, UID = "dd", LoginState = true, Token = "YOUR_TEST_TOKEN" };
                string emsg = JsonConvert.SerializeObject(enterScenicPara);
                msg = new MsgBetweenUnityAndNative() { type1 = "EnterScenic", type2 = "GoScenicBeginVideo", para = emsg };
                break;
            case SwitchType.HomeVideo:
                msg = new MsgBetweenUnityAndNative() { type1 = "ShortVideo", type2 = "Home", para = string.Empty };
                break;
            case SwitchType.ShortVideo:
                // sid is reused as the short video's name, scenic_id and description.
                ShortData shortData = new ShortData() { id = 36, name = sid.ToString(), scenic_id = sid, scenic_name = "小摄像机南浔测试", description = sid+"", img = "http://pic35.nipic.com/20131115/13972544_160943053001_2.jpg", video = "https://media.example/shortvideo/0001.mp4" };
                string svmsg = JsonConvert.SerializeObject(shortData);
                msg = new MsgBetweenUnityAndNative() { type1 = "ShortVideo", type2 = "Scenic", para = svmsg };

                break;
            default:
                break;
        }
        // For an unhandled SwitchType msg stays null, and Json.NET serializes it as the text null.
        string jsonString = JsonConvert.SerializeObject(msg);
        Debug.Log(jsonString);
        return jsonString;
    }
}
