/*
 * Loads prefabs from Resources and instantiates them, at once or after a delay in a coroutine run
 * by CoroutineMgr, and destroys objects without pooling; Instance comes from Singleton.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResMgr : Singleton<ResMgr>//资源管理类
{
    /// <summary>
    /// 网络配置地址; its last folder is the config version.
    /// </summary>
    public static string BaseURI = ConfigVisibleFromServer.ConfigURL;

    /// <summary>
    /// 同步加载物体
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject InstanceGameObject(string path)
    {
        return GameObject.Instantiate(Resources.Load<GameObject>(path));
    }


    public void InstanceGameObjectAsync(float delayTime, string path, Action<GameObject> action)
    {
        CoroutineMgr.Start(LoadAsyncGameObject(delayTime, path, action));
    }


    /// <summary>
    /// Waits delayTime, then checks the async load once per frame until it is done; action may be
    /// null, and the clone is made either way.
    /// </summary>
    IEnumerator LoadAsyncGameObject(float delayTime, string path, Action<GameObject> action)
    {
        yield return new WaitForSeconds(delayTime);

        ResourceRequest res = Resources.LoadAsync<GameObject>(path);
        while (res.isDone == false)
        {
            yield return 0;
        }
        GameObject go = GameObject.Instantiate(res.asset as GameObject);
        if (action != null)
        {
            action(go);
        }
    }


    public GameObject InstanceGameObject(string path, Vector3 position)
    {
        return GameObject.Instantiate(Resources.Load<GameObject>(path), position, Quaternion.identity);
    }

    public void ReleaseGameOject(GameObject obj)
    {
        // Unity destroys the object later in the frame, not at once.
        GameObject.Destroy(obj);
    }

}
