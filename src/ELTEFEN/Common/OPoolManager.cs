/*
 * Reuses GameObjects loaded from Resources, one pool per path. Instantiate finds or creates the
 * pool, whose parent is an empty GameObject named after the path, and the pool hands out a queued
 * object or instantiates the prefab. Destroy finds the pool by the object's name, which matches
 * because Create renames each clone to its path, then deactivates and queues it. Objects carrying
 * an IPool component get Init on each hand-out and Release on each return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ELTEFEN.Common
{
    public class OPoolManager
    {
        // 缓存池容器
        static Dictionary<string, OPool> dic = new Dictionary<string, OPool>();

        /// <summary>
        /// Pools are keyed by resource path, which also names the pool's root and every clone it
        /// makes.
        /// </summary>
        public static GameObject Instantiate(string path)
        {
            if (!dic.ContainsKey(path))
            {
                GameObject go = new GameObject(path);
                dic[path] = new OPool();
                dic[path].transform = go.transform;
                dic[path].poolName = path;
                dic[path].prefabPath = path;//路径和名一样
            }
            // Unity's == reports a destroyed object as null, so a destroyed root is replaced by a
            // new one.
            if (dic[path].transform == null)
            {
                Debug.Log("池子根物体被删除");
                GameObject go = new GameObject(path);
                dic[path].transform = go.transform;
            }
            return dic[path].Instantiate(path);
        }

        public static void Destroy(GameObject go)
        {
            if (go == null)
                return;
            string name = go.name;
            // An object renamed after hand-out, or not made by a pool, is only logged and left as
            // it is.
            if (!dic.ContainsKey(name))
            {
                Debug.Log("不存在这个池");
                return;
            }
            dic[name].Destroy(go);
        }

        /// <summary>
        /// 缓存池类
        /// </summary>
        public class OPool
        {
            public Transform transform;         // 缓存池父节点
            public string poolName;
            public string prefabPath;
            GameObject prefab;

            public Queue<GameObject> pool = new Queue<GameObject>();        // 默认缓存池队列

            /// <summary>
            /// 根据预制体路径创建 
            /// </summary>
            /// <param name="path"></param>
            /// <returns></returns>
            GameObject Create(string path)
            {
                prefab = Resources.Load<GameObject>(path);
                GameObject go = GameObject.Instantiate(prefab);

                // The clone is parented to the root, keeping its world position, and named by path
                // so Destroy can find its pool.
                go.transform.SetParent(transform, true);
                go.name = path;
                return go;
            }

            /// <summary>
            /// 获取一个缓存对象，默认是激活状态
            /// </summary>
            /// <param name="path"></param>
            /// <returns></returns>
            public GameObject Instantiate(string path)
            {
                GameObject go = null;

                if (pool.Count == 0)//如果队列没有值  就创建 
                    go = Create(path);
                else
                {
                    go = pool.Dequeue();//有值   就从队列取出    
                    // An entry destroyed elsewhere while queued reads as null and is replaced by a
                    // new clone.
                    if (go == null)
                        go = Create(path);
                }

                IPool iPool = go.GetComponent<IPool>();
                if (iPool != null)
                {
                    iPool.Init();
                }

                go.SetActive(true);

                return go;
            }

            /// <summary>
            /// 销毁物体 
            /// </summary>
            /// <param name="go"></param>
            public void Destroy(GameObject go)
            {

                IPool iPool = go.GetComponent<IPool>();
                if (iPool != null)
                {
                    iPool.Release();
                }
                pool.Enqueue(go);//一个进队 
                go.SetActive(false);
            }
        }
    }
}
