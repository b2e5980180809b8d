/*
 * Builds sample login and message payloads as JSON strings kept in public fields, and logs them.
 * It can also fill the login payload from a web download, read sample timeline event data from a
 * local file, and make an Android call. The methods are independent of each other, but
 * TestUserFromServer and TestUser both write testEnterScenicPara.
 */
using UnityEngine;
using RENVARIX.Data;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Assets.Script
{
    public class TestUsedData
    {

        public string testEnterScenicPara;
        public string testMsgBetweenUnityAndNative;
        public VideoExtraInfo[] testVideoExtraInfo;
        public VideoUrlInfo[] testUrlInfo;
        public List<VoicePackageInfo> testVoicePackage;
        void TestUser()
        {
            EnterScenicPara para = new EnterScenicPara
            {
                ScenicID = 1,
                UID = "dd",
                LoginState = true,
                Token = "YOUR_TOKEN",

            };
            // Serialized first because the message's para field takes this JSON text, so the outer
            // message holds it as an escaped string rather than a nested object.
            testEnterScenicPara = JsonConvert.SerializeObject(para);
            Debug.Log(testEnterScenicPara);

            MsgBetweenUnityAndNative msg = new MsgBetweenUnityAndNative
            {
                type1 = "EnterScenic",
                type2 = "GoScenicBeginVideo",
                para = testEnterScenicPara,
            };
            testMsgBetweenUnityAndNative = JsonConvert.SerializeObject(msg);
            Debug.Log(testMsgBetweenUnityAndNative);
        }

        void TestUserFromServer()
        {
            WebRequestHelper.Get("http://config.example:8011/sconfig/Dev/LoginInfo.txt", (b) =>
            {
                // Replaces any payload set by TestUser with the raw downloaded text; no parsing
                // happens here.
                testEnterScenicPara = b.downloadHandler.text;
            });

        }

        void TestGPS()
        {
            string str = File.ReadAllText(@"D:\\evtExample.txt");
            var t = JsonConvert.DeserializeObject<List<VideoExtraInfo>>(str);
            // Reads the first entry and its first event by index, so the file must hold at least
            // one of each.
            Debug.Log("UI:时间:" + t[0].tl_evts[0].evt_name);
        }



        public void OnTestAliPay()
        {

            // Passes an empty string as the only argument.
            UnityAndroidUtil.CallAndroid<string>("CallWebView", string.Empty);
        }

    }
}
