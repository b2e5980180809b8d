using System;
using UnityEngine;

/// <summary>
/// 小游戏场景的驱动: the speed the scenery and balls move at, and the score ("AddScore").
/// </summary>
public class GameController : MonoBehaviour
{
    public static float moveSpeed = 1f;
    public int score;

    private void OnEnable()
    {
        MsgCenter.RegisterMsg(this, "AddScore", AddScore);
    }

    private void OnDisable()
    {
        MsgCenter.UnRegisterMsg(this, "AddScore", AddScore);
    }

    private void AddScore(object obj)
    {
        score += Convert.ToInt32(obj);
        Debug.Log("score " + score);
    }
}
