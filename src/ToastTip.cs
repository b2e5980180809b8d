/*
 * Shows short toast messages. The first Show loads the UI/ToastTip prefab from Resources into one
 * static instance and makes the tween's finish hide the container. Each call sets the text and the
 * fade duration, activates the container and replays the tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToastTip : MonoBehaviour
{
    public const string dialogPath = "UI/ToastTip";

    public Transform self;//容器
    public Text txtContent;

    public UIPlayTween upt;
    public TweenAlpha tal;

    /// <summary>
    /// Reused by every Show call; if the object is destroyed, Unity's null check makes the next
    /// Show load the prefab again.
    /// </summary>
    static ToastTip instance;

    void Awake()
    {
    }

    static EventDelegate.Callback rj;

    public static void Show(string content, float duration = 2.5f)
    {
        if (instance == null)
        {
            GameObject dg = Instantiate(Resources.Load(dialogPath)) as GameObject;
            instance = dg.GetComponent<ToastTip>();
            EventDelegate.Set(instance.upt.onFinished, () =>
            {
                instance.self.gameObject.SetActive(false);
            });
        }
        instance.txtContent.text = content;
        instance.tal.duration = duration;
        instance.self.gameObject.SetActive(true);
        instance.upt.Play(true);
    }
    IEnumerator Wait(System.Action t)
    {
        yield return 0;
        t();
    }
}
