using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using RENVARIX.Data;

public class TimelineHelper
{
    /// <summary>
    /// 添加 timeline 本地
    /// </summary>
    /// <param name="go">主节点</param>
    /// <param name="timelineName">timeline的名称</param>
    /// <param name="syncAnimator">是否同步动画</param>
    public static TimelineProxy AddTimeline(GameObject go, string timelineName, bool syncAnimator = true)
    {
        TimelineProxy proxy = new TimelineProxy();
        PlayableDirector director = go.GetComponent<PlayableDirector>();

        //解决 “特写 全景” 视频切换 闪烁 
        if (null == director)
        {
            director = go.AddComponent<PlayableDirector>();
        }
        PlayableAsset asset = Resources.Load<PlayableAsset>(timelineName);
        proxy.Init(timelineName, director, asset, syncAnimator);
        return proxy;
    }

    /// <summary>
    /// 添加 timeline
    /// </summary>
    /// <param name="go">主节点</param>
    /// <param name="assetName">timeline的名称</param>
    /// <param name="syncAnimator">是否同步动画</param>
    public static TimelineProxy AddTimelineBundle(GameObject go,string assetName, string abPath,Action<TimelineProxy>onLoad, bool syncAnimator = true)
    {
        TimelineProxy proxy = new TimelineProxy();
        PlayableDirector director = go.GetComponent<PlayableDirector>();

        //解决 “特写 全景” 视频切换 闪烁 
        if (null == director)
        {
            director = go.AddComponent<PlayableDirector>();
        }
        CoroutineMgr.Start(LoadBundle(abPath, assetName,proxy, director,onLoad, syncAnimator));
        return proxy;
    }

    static IEnumerator LoadBundle(string path,string assetName, TimelineProxy proxy,PlayableDirector director, Action<TimelineProxy> onLoad,bool syncAnimator)
    {
        var data = DataProxy.Instance;
        // Waits one frame before starting the load.
        yield return 0;
        WWW www = null;
        PlayableAsset asset = null;
        AssetBundle ab = null;
        // Bundles are cached by path in DataProxy.TLAB. Each path is downloaded only once, and
        // later loads take the asset from the bundle already in memory, because Unity refuses to
        // load the same bundle twice.
        if (data.TLAB.ContainsKey(path))
        {
            Debug.Log("UI:存在TLAB,直接加载资源");
            ab = data.TLAB[path];
            asset = ab.LoadAsset<PlayableAsset>(assetName);
        }
        else
        {
            www = new WWW(path);
            yield return www;
            // A load of the same path that finished meanwhile has cached its bundle already. A
            // failed download caches nothing and ends here, without onLoad.
            ab = data.TLAB.ContainsKey(path) ? data.TLAB[path] : www.assetBundle;
            www.Dispose();
            if (ab == null)
                yield break;
            data.TLAB[path] = ab;
            asset = ab.LoadAsset<PlayableAsset>(assetName);
        }
        
        // Init runs before onLoad, so the callback always receives a prepared proxy.
        proxy.Init(assetName, director, asset, syncAnimator);
        onLoad(proxy);
    }
}
