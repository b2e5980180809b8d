/*
 * Static wrappers that start one coroutine per HTTP operation through CoroutineMgr and hand the
 * outcome to a callback once the request finishes. Each public entry point returns at once. Each
 * coroutine builds a UnityWebRequest, adds the Token header in the GET coroutine and three of the
 * POST coroutines when userToken is set, and awaits SendWebRequest. The raw helpers pass the
 * request itself, so callers check its errors. The texture and asset bundle helpers pass null on
 * failure, the PUT helper passes false, and the audio helper calls back only on success.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 通过WebRequest通信
/// </summary>
public class WebRequestHelper
{
    /// <summary>
    /// Get请求多媒体资源
    /// </summary>
    /// <param name="url">url地址</param>
    /// <param name="actionResult">返回的结果</param>
    public static void Get(string url, Action<UnityWebRequest> actionResult)
    {
        // Returns before the request is sent; the callback runs on a later frame, after the
        // coroutine resumes.
        CoroutineMgr.Start(_Get(url, actionResult));
    }
    /// <summary>
    /// 使用Get下载资源
    /// </summary>
    /// <param name="url"> url地址</param>
    /// <param name="downloadFilePathAndName">存储的文件地址</param>
    /// <param name="actionResult"></param>
    public static void DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        CoroutineMgr.Start(_DownloadFile(url, downloadFilePathAndName, actionResult));
    }
    /// <summary>
    /// GET方式获取图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public static void GetTexture(string url, Action<Texture2D> actionResult)
    {
        CoroutineMgr.Start(_GetTexture(url, actionResult));
    }
    /// <summary>
    /// GET方式获取AssetBundle
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public static void GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        CoroutineMgr.Start(_GetAssetBundle(url, actionResult));
    }
    /// <summary>
    /// Get音频文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public static void GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType = AudioType.WAV)
    {
        // audioType must match the file's format for the clip to decode; WAV is the default.
        CoroutineMgr.Start(_GetAudioClip(url, actionResult, audioType));
    }
    /// <summary>
    /// Post方式带上IMultipartFormSection数据上传
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="lstformData"></param>
    /// <param name="actionResult"></param>
    public static void Post(string serverURL, List<IMultipartFormSection> lstformData, Action<UnityWebRequest> actionResult)
    {
        CoroutineMgr.Start(_Post(serverURL, lstformData, actionResult));
    }
    /// <summary>
    /// Post方式带上 字典数据 上传
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="dicData"></param>
    /// <param name="actionResult"></param>
    public static void Post(string serverURL, Dictionary<string, string> dicData, Action<UnityWebRequest> actionResult)
    {
        CoroutineMgr.Start(_Post(serverURL, dicData, actionResult));
    }
    /// <summary>
    /// Post方式带上字符串数据 提交
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="jsonStr"></param>
    /// <param name="actionResult"></param>
    public static void Post(string serverURL, string jsonStr, Action<UnityWebRequest> actionResult)
    {
        // This string overload goes to _PostJson, which sends the text as a raw UTF-8 body, not to
        // _Post(string), which uses UnityWebRequest.Post.
        CoroutineMgr.Start(_PostJson(serverURL, jsonStr, actionResult));
    }
    /// <summary>
    /// 使用Put方式上传文件
    /// </summary>
    /// <param name="url">服务器地址</param>
    /// <param name="contentBytes"> 要提交的资源（如文件等）</param>
    /// <param name="actionResult">上传结果</param>
    public static void UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult)
    {
        // string.Empty is passed explicitly, overriding the coroutine's default argument of
        // application/octet-stream for the upload's content type.
        CoroutineMgr.Start(_UploadByPut(url, contentBytes, actionResult, string.Empty));
    }

    //这个是用来访问需要权限的服务器的
    public static string userToken = string.Empty;

    #region 协程
    /// <summary>
    /// Get方式获取多媒体资源
    /// </summary>
    /// <param name="url">url地址</param>
    /// <param name="actionResult">返回的结果</param>
    /// <returns></returns>
    public static System.Collections.IEnumerator _Get(string url, Action<UnityWebRequest> actionResult)
    {
        // The using block disposes the request after the callback returns, so the callback must
        // read the response before then and must not keep uwr.
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            //检测令牌是否为空
            if (!String.IsNullOrEmpty(userToken))
            {
                uwr.SetRequestHeader("Token", userToken);
            }
            uwr.SetRequestHeader("Content-Type", "application/json");
            // Yielding the async operation resumes the coroutine once the request completes or
            // fails, so actionResult runs in both cases.
            yield return uwr.SendWebRequest();

            if (actionResult != null)
            {
                actionResult(uwr);
            }
        }
    }
    /// <summary>
    /// 使用Get方式下载文件到本地
    /// </summary>
    /// <param name="url"> 服务器地址</param>
    /// <param name="downloadFilePathAndName"> 存储路径和文件名</param>
    /// <param name="actionResult"> 下载结果</param>
    /// <returns></returns>
    static IEnumerator _DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        var uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
        // DownloadHandlerFile writes the body to downloadFilePathAndName as it arrives instead of
        // buffering it; the callback must check uwr for errors itself.
        uwr.downloadHandler = new DownloadHandlerFile(downloadFilePathAndName);
        yield return uwr.SendWebRequest();

        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    /// <summary>
    /// 通过GET方式获取文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    static IEnumerator _GetTexture(string url, Action<Texture2D> actionResult)
    {
        var uwr = new UnityWebRequest(url);
        // The true argument keeps the downloaded texture readable from script.
        DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);

        uwr.downloadHandler = downloadTexture;
        yield return uwr.SendWebRequest();

        Texture2D t = null;
        // On a network or HTTP error the callback still runs, with null.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            t = downloadTexture.texture;
        }
        if (actionResult != null)
        {
            actionResult(t);
        }
    }
    /// <summary>
    /// GET方式获取AssetBundle
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    static IEnumerator _GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        var www = new UnityWebRequest(url);
        // The 0 argument is the CRC; zero skips the checksum check.
        var handler = new DownloadHandlerAssetBundle(www.url, 0);
        www.downloadHandler = handler;
        yield return www.SendWebRequest();
        AssetBundle bundle = null;
        if (!www.isNetworkError && !www.isHttpError)
        {
            bundle = handler.assetBundle;
        }
        if (actionResult != null)
        {
            actionResult(bundle);
        }
    }
    /// <summary>
    /// GET加载音频文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <param name="audioType"></param>
    /// <returns></returns>
    static IEnumerator _GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType = AudioType.WAV)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            yield return uwr.SendWebRequest();

            // A failed request skips the callback entirely instead of passing null.
            if (!uwr.isNetworkError && !uwr.isHttpError)
            {
                if (actionResult != null)
                {
                    // GetContent reads the clip from the request's audio download handler, which
                    // has to happen before the using block disposes uwr.
                    actionResult(DownloadHandlerAudioClip.GetContent(uwr));
                }
            }
        }
    }


    /// <summary>
    /// Post方式提交数据
    /// </summary>
    /// <param name="serverURL">服务器地址</param>
    /// <param name="actionResult">响应结果</param>
    /// <param name="lstformData">提交的内容</param>
    /// <returns></returns>
    public static System.Collections.IEnumerator _Post(string serverURL, List<IMultipartFormSection> lstformData, System.Action<UnityWebRequest> actionResult)
    {
        // UnityWebRequest.Post with form sections builds a multipart/form-data body; no Token
        // header is added here.
        var uwr = UnityWebRequest.Post(serverURL, lstformData);
        yield return uwr.SendWebRequest();

        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }


    /// <summary>
    /// Post方式提交数据
    /// </summary>
    /// <param name="serverURL">服务器地址</param>
    /// <param name="dicData">提交的内容</param>
    /// <param name="actionResult">响应结果</param>        
    public static System.Collections.IEnumerator _Post(string serverURL, Dictionary<string, string> dicData, System.Action<UnityWebRequest> actionResult)
    {
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, dicData);

        //检测令牌是否为空
        if (!String.IsNullOrEmpty(userToken))
        {
            uwr.SetRequestHeader("Token", userToken);
            Debug.Log("应用了Token");
        }
        // UnityWebRequest.Post has already encoded the dictionary as form fields, so this header
        // matches that encoding; accept asks for a JSON reply.
        uwr.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        uwr.SetRequestHeader("accept", "application/json");
        yield return uwr.SendWebRequest();

        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    /// <summary>
    /// Post方式提交数据
    /// </summary>
    /// <param name="serverURL">服务器地址</param>
    /// <param name="str">提交的内容</param>
    /// <param name="actionResult">响应结果</param>        
    public static System.Collections.IEnumerator _Post(string serverURL, string str, System.Action<UnityWebRequest> actionResult)
    {
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, str);
        //检测令牌是否为空
        if (!String.IsNullOrEmpty(userToken))
        {
            uwr.SetRequestHeader("Token", userToken);
            Debug.Log("应用了Token");
        }

        uwr.SetRequestHeader("Content-Type", "application/json");
        uwr.SetRequestHeader("accept", "application/json");
        yield return uwr.SendWebRequest();

        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    /// <summary>
    /// Post功能
    /// </summary>
    /// <param name="serverURL">服务器地址</param>
    /// <param name="str">提交的内容</param>
    /// <param name="actionResult">响应结果</param>
    public static System.Collections.IEnumerator _PostJson(string serverURL, string str, System.Action<UnityWebRequest> actionResult)
    {
        // The string is encoded to UTF-8 and sent unchanged, so it must already be serialized
        // JSON; for "{}" the body is two bytes.
        byte[] bodyRaw = Encoding.UTF8.GetBytes(str);
        UnityWebRequest uwr = new UnityWebRequest(serverURL, "POST");
        //检测令牌是否为空
        if (!String.IsNullOrEmpty(userToken))
        {
            uwr.SetRequestHeader("Token", userToken);
            Debug.Log("应用了Token");
        }
        // A request built with this constructor has no handlers, so both are set here;
        // DownloadHandlerBuffer keeps the reply readable as text in the callback.
        uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "application/json");
        uwr.SetRequestHeader("accept", "application/json");
        yield return uwr.SendWebRequest();
        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    /// <summary>
    /// Put方式上传文件
    /// </summary>
    /// <param name="url">服务器地址</param>
    /// <param name="contentBytes">要提交的资源（如文件等）</param>
    /// <param name="actionResult">上传结果</param>
    /// <param name="contentType"></param>
    /// <returns></returns>
    static IEnumerator _UploadByPut(string url, byte[] contentBytes, System.Action<bool> actionResult, string contentType = "application/octet-stream")
    {
        // No download handler is attached, because only a success flag is reported.
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPUT);
        UploadHandler uploader = new UploadHandlerRaw(contentBytes);
        uploader.contentType = contentType;
        uwr.uploadHandler = uploader;

        yield return uwr.SendWebRequest();
        bool res = true;
        // Any network error or HTTP error status (400 or above) maps to false; everything else,
        // including an empty 2xx reply, maps to true.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            res = false;
        }

        if (actionResult != null)
        {
            actionResult(res);
        }
    }
    #endregion
}
