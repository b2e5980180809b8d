using System;
using UnityEngine;


/// <summary>
/// Lets any thread queue work that runs on the main thread in the next Update.
/// </summary>
public class ThreadHelper : MonoBehaviour
{

    private static ThreadHelper instance;
    /// <summary>
    /// The first access must happen on the main thread, since it creates a GameObject. The object
    /// survives scene loads.
    /// </summary>
    public static ThreadHelper Instance
    {
        get
        {
            if (instance == null)
            {
                var obj = new GameObject("ThreadHelper");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<ThreadHelper>();
            }
            return instance;
        }
    }
    //执行在此线程上的任务
    private Action currentAction;
    private object actionLocker = new object();
    //添加在此线程执行的任务
    public void Execute(Action action)
    {
        lock (actionLocker)
        {
            if (currentAction == null)
            {
                currentAction = action;
            }
            else
            {
                // A multicast delegate keeps calls in the order they were queued.
                currentAction += action;
            }
        }
    }
    private void Update()
    {
        //执行当前要执行的任务
        lock (actionLocker)
        {
            if (currentAction != null)
            {
                // Queued actions run while the lock is held, so Execute calls from other threads
                // wait until they finish. The queue is emptied first, so an action that throws
                // does not run again, and work an action queues runs in the next Update.
                Action action = currentAction;
                currentAction = null;
                action();
            }
        }
    }
}
