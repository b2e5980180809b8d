/*
 * Runs coroutines for code that has no MonoBehaviour of its own, on one hidden GameObject that
 * survives scene loads. Named coroutines are kept in a map, so a later start under the same name
 * stops the earlier one first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineMgr
{
    Dictionary<string, Coroutine> coroutineDic = new Dictionary<string, Coroutine>();
    public static CoroutineMgr Instance;
    private GameObject _corontineObj;
    private MonoBehaviour _mono;

    private CoroutineMgr()
    {
        if (_mono == null)
        {
            _corontineObj = new GameObject("CoroutineMgr");
            GameObject.DontDestroyOnLoad(_corontineObj);
            _mono = _corontineObj.AddComponent<AAAGame>();
        }
    }

    /// <summary>
    /// The first use of any static member creates Instance, and with it the host GameObject.
    /// </summary>
    static CoroutineMgr() {
        Instance = new CoroutineMgr();
    }

    public static void Stop(string name)
    {
        if (Instance.coroutineDic.ContainsKey(name))
        {
            Instance._mono.StopCoroutine(Instance.coroutineDic[name]);
            Instance.coroutineDic.Remove(name);
        }
    }

    public static void Start(IEnumerator routine) {
        Instance._mono.StartCoroutine(routine);
    }

    public static void Start(string name, IEnumerator routine)
    {
        Stop(name);
        Instance.coroutineDic[name] = Instance._mono.StartCoroutine(routine);
    }

    /// <summary>
    /// DelayCall only builds the routine; it runs once it is passed to Start, and then invokes
    /// action after t seconds of scaled game time.
    /// </summary>
    public IEnumerator DelayCall(float t,Action action)
    {
        yield return new WaitForSeconds(t);
        action.Invoke();
    }

}
