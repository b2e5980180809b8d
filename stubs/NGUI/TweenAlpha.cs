// Stand-in for NGUI's TweenAlpha: tweens the alpha of the CanvasGroup on its object, or else of its Graphic.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    bool mCached;
    CanvasGroup mGroup;
    Graphic mGraphic;
    float mAlpha = 1f;

    /// <summary>
    /// Looked up once; NGUI's TweenAlpha works on a UIRect, which this stub never looks for.
    /// </summary>
    void Cache()
    {
        mCached = true;
        mGroup = GetComponent<CanvasGroup>();
        if (mGroup == null) mGraphic = GetComponent<Graphic>();
    }

    public float value
    {
        get
        {
            if (!mCached) Cache();
            if (mGroup != null) return mGroup.alpha;
            if (mGraphic != null) return mGraphic.color.a;
            return mAlpha;
        }
        set
        {
            if (!mCached) Cache();
            mAlpha = value;
            if (mGroup != null) mGroup.alpha = value;
            else if (mGraphic != null) { Color c = mGraphic.color; c.a = value; mGraphic.color = c; }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.Lerp(from, to, factor);
}
