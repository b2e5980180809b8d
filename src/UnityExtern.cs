/*
 * Extension helpers for arrays, strings, transforms and game objects. The array methods use plain
 * loops without LINQ. GetAroundObject chains this file's Select with List.FindAll to gather tagged
 * objects inside a view cone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class UnityExtern
{
    /// <summary>
    /// Swaps whenever handler(earlier, later) is true, so handler means "out of order": (a, b)
    /// =&gt; a &gt; b gives ascending order. Like selection sort, it makes O(n^2) comparisons and
    /// is not stable.
    /// </summary>
    public static void SortFinal<T>(this T[] array,Func<T,T,bool> handler) {
        for (int i = 0; i < array.Length-1; i++)
        {
            for (int j = i+1; j < array.Length; j++)
            {
                if (handler(array[i],array[j]))
                {
                    var temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }
    public static T[] FindAll<T>(this T[] array,Func<T,bool> condition) {
        List<T> result = new List<T>(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            if (condition(array[i]))
            {
                result.Add(array[i]);
            }
        }
        return result.ToArray();
    }
    public static Q[] Select<T,Q>(this T[] array,Func<T,Q> handler) {
        Q[] result = new Q[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            result[i] = handler(array[i]);
        }
        return result;
    }
    /// <summary>
    /// For example, "abcdef" with 3 gives "abc...". A maxLen not smaller than the string returns
    /// it unchanged.
    /// </summary>
    public static string GetMaxLengthString(this string origin,int maxLen) {
        if (maxLen >= origin.Length)
        {
            return origin;
        }
        return origin.Substring(0,maxLen) + "...";
    }
    public static T GetMax<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
    {
        // Reads array[0] first, so an empty array throws; only a strictly greater key replaces t,
        // so the first of several equal maxima is kept.
        T t = array[0];
        for (int i = 0; i < array.Length; i++)
        {
            if (condition(t).CompareTo(condition(array[i])) < 0)
            {
                t = array[i];
            }
        }
        return t;
    }
    public static T GetMin<T, Q>(this T[] array, Func<T, Q> condition) where Q : IComparable
    {
        // Mirrors GetMax with a strictly smaller key, so ties keep the earliest element, and an
        // empty array also throws.
        T t = array[0];
        for (int i = 0; i < array.Length; i++)
        {
            if (condition(t).CompareTo(condition(array[i])) >0)
            {
                t = array[i];
            }
        }
        return t;
    }
    public static Transform FindChildByName(this Transform tf, string childName)
    {
        // Transform.Find checks only direct children or a slash path, then the search recurses
        // depth-first, so a deep match in an earlier branch beats a shallow one in a later branch.
        var res = tf.Find(childName);
        if (res != null)
        {
            return res;
        }
        //去它的子集查找
        for (int i = 0; i < tf.childCount; i++)
        {
            res = FindChildByName(tf.GetChild(i), childName);
            if (res != null)
            {
                return res;
            }
        }
        return null;
    }
    public static void LookDirection(this Transform tf, Vector3 targetDir, float rotateSpeed)
    {
        // A zero vector has no direction for LookRotation, so the method returns without turning.
        if (targetDir == Vector3.zero)
        {
            return;
        }
        Quaternion targetRo = Quaternion.LookRotation(targetDir);
        // Lerp by deltaTime * speed closes a fraction of the remaining angle each frame, so the
        // turn eases in; at speed 5 and 60 fps, about 8% of the gap closes per frame.
        tf.rotation = Quaternion.Lerp(tf.rotation, targetRo, Time.deltaTime * rotateSpeed);
    }
    public static void LookPosition(this Transform tf, Vector3 pos, float rotateSpeed)
    {
        LookDirection(tf, pos - tf.position, rotateSpeed);
    }
    public static Transform[] GetAroundObject(this Transform currentTF,float distance, float angle,params string[] tags) {
        List<Transform> allTransform = new List<Transform>();
        for (int i = 0; i < tags.Length; i++)
        {
            var objs = GameObject.FindGameObjectsWithTag(tags[i]);
            allTransform.AddRange(objs.Select(o => o.transform));
        }
        allTransform = allTransform.FindAll((t) => {
            Vector3 targetDir = t.position - currentTF.position;
            // Comparing squared lengths avoids a square root: with distance 10, anything whose
            // sqrMagnitude is over 100 is out.
            if (targetDir.sqrMagnitude > distance*distance)
            {
                return false;
            }
            // angle is the full cone width, so 90 keeps targets less than 45 degrees off forward.
            return Vector3.Angle(currentTF.forward, (t.position - currentTF.position)) < angle / 2;
        });
        return allTransform.ToArray();
    }
    public static T GetComponentByPath<T>(this GameObject obj, string path)
    {
        // A missing path makes Find return null, so the GetComponent call throws.
        return obj.transform.Find(path).GetComponent<T>();
    }
    public static T GetComponentByPath<T>(this Transform tran, string path)
    {
        return tran.Find(path).GetComponent<T>();
    }
    public static void RemoveAllChildren(this GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // fixed while the loop runs.
            GameObject.Destroy(parent.transform.GetChild(i).gameObject);
        }
    }
    public static void ForeachChildren(this GameObject parent, Action<GameObject> callback)
    {
        if (callback != null)
        {
            // The parent itself is visited first, then each subtree in pre-order.
            callback(parent);
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                ForeachChildren(parent.transform.GetChild(i).gameObject, callback);
            }
        }
    }
    public static void ChangeAllChildrenLayer(this GameObject parent,int layer) {
        parent.ForeachChildren(go => go.layer = layer);
    }
    public static void AddCom(this GameObject o, string com)
    {
        // Type.GetType needs a namespace-qualified name, and an assembly-qualified one for types
        // outside the calling assembly and mscorlib.
        o.AddComponent(Type.GetType(com));
    }
}
