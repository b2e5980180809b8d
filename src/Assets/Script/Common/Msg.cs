using UnityEngine;

/// <summary>
/// 日志输出
/// </summary>
public static class Msg
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }
}
