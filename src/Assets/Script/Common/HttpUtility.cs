/*
 * Fetches an audio clip or a text string from a local path or a web URL and passes it to a
 * callback. The public methods only start an unnamed coroutine through CoroutineMgr, so they
 * return at once and the callback runs on a later frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;


namespace Assets.Script.Common
{
    public class HttpUtility
    {

        public static void GetAudio(string path,System.Action<AudioClip> onLoad)
        {
            CoroutineMgr.Start(GetAudioAsset(path,onLoad));
        }

        public static void GetText(string path,System.Action<string> onLoad)
        {
            CoroutineMgr.Start(GetTextAsset(path, onLoad));
        }

        private static IEnumerator GetAudioAsset(string path,System.Action<AudioClip> onLoad)
        {
            yield return 0;

            string prefix = "file://";
            if(path.Contains("http://") || path.Contains("https://")){
                prefix = string.Empty;
            }

            using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(prefix + path, AudioType.MPEG))
            {
                yield return uwr.SendWebRequest();
                // On a network error onLoad is never called; the error is only logged.
                if (uwr.isNetworkError)
                {
                    Debug.LogError(uwr.error);
                    yield break;
                }
                onLoad(DownloadHandlerAudioClip.GetContent(uwr));
            }
        }

        private static IEnumerator GetTextAsset(string path,System.Action<string> onLoad){
            yield return 0;

            string prefix = "file://";
            if (path.Contains("http://") || path.Contains("https://"))
            {
                prefix = string.Empty;
            }

            using (WWW www = new WWW(prefix + path))
            {
                yield return www;
                onLoad(www.text);
            }
        }
    }
}
