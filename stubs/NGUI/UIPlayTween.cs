// Stand-in for NGUI's UIPlayTween: plays the UITweeners of one tween group on a target and fires onFinished when all have ended.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    /// <summary>The UIPlayTween whose onFinished is running.</summary>
    public static UIPlayTween current;

    /// <summary>Object holding the tweens; null means this object.</summary>
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay = false;
    public bool resetIfDisabled = false;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public bool includeChildren = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UITweener[] mTweens;
    int mActive;

    public void Play() => Play(true);

    /// <summary>
    /// Plays the target's tweens of tweenGroup forward or in reverse. An inactive target is left alone unless
    /// ifDisabledOnPlay is EnableThenPlay. Stand-in rule: with no tween of the group to play, onFinished fires at once
    /// (NGUI would never fire it).
    /// </summary>
    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }
        mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        if (playDirection == Direction.Reverse) forward = !forward;
        var playing = new List<UITweener>();
        foreach (UITweener tw in mTweens)
            if (tw.tweenGroup == tweenGroup) playing.Add(tw);
        if (playing.Count == 0) { mActive = 1; OnFinished(); return; }
        mActive = playing.Count;
        foreach (UITweener tw in playing)
        {
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            if (playDirection == Direction.Toggle) { tw.Toggle(); continue; }
            if (resetOnPlay || resetIfDisabled && !tw.enabled)
            {
                tw.Play(forward);
                tw.ResetToBeginning();
            }
            tw.Play(forward);
        }
    }

    void OnFinished()
    {
        if (--mActive != 0 || current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
            if (disableWhenFinished != DisableCondition.DoNotDisable && mTweens != null)
                foreach (UITweener tw in mTweens)
                    if (tw && tw.tweenGroup == tweenGroup && (int)tw.direction == (int)disableWhenFinished)
                    {
                        tw.gameObject.SetActive(false);
                        break;
                    }
        }
        finally { current = null; }
    }
}
