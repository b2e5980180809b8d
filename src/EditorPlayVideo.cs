/*
 * Inspector context-menu helpers that play or stop the first Unity VideoPlayer found in the scene,
 * for quick testing.
 */
using UnityEngine;
using UnityEngine.Video;

public class EditorPlayVideo : MonoBehaviour
{
    [ContextMenu("TestPlayNow")]
    public void TestPlay()
    {
        FindObjectOfType<VideoPlayer>().Play();
        Debug.Log("UI:PlayNow");
    }

    [ContextMenu("TestStopNow")]
    public void TestStop()
    {
        FindObjectOfType<VideoPlayer>().Stop();
    }

}
