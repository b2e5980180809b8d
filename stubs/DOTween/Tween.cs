// Stand-in for DOTween (DG.Tweening): Tween/Tweener (duration, ease, delay, loops, callbacks) and the setting and control extension methods.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        const float Eps = 1e-4f;
        public float timeScale = 1f;
        public object id;
        public object target;
        public bool isIndependentUpdate;
        public TweenCallback onPlay, onPause, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart;

        internal float duration, delay, delayElapsed, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal AnimationCurve easeCurve;
        internal bool autoKill = DOTween.defaultAutoKill, playing = true, active = true, started, complete;

        /// <summary>Reads the start value (first step after the delay).</summary>
        internal abstract void Startup();
        /// <summary>Sets the target to the eased share (0..1) of the way.</summary>
        internal abstract void Apply(float eased);

        internal void Advance(float dt)
        {
            if (!active || !playing || complete) return;
            dt *= timeScale;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Eps) return;
                dt = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            StartOnce();
            position += dt;
            bool finished = false;
            while (position >= duration - Eps)
            {
                if (duration <= 0f || loops >= 0 && completedLoops + 1 >= loops) { position = duration; finished = true; break; }
                completedLoops++;
                position = Math.Max(0f, position - duration);
                onStepComplete?.Invoke();
            }
            Goto();
            onUpdate?.Invoke();
            if (finished) Finish();
        }

        void StartOnce()
        {
            if (started) return;
            started = true;
            Startup();
            onStart?.Invoke();
        }

        void Goto()
        {
            float t = duration > 0f ? Mathf.Clamp01(position / duration) : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1f - t;
            Apply(Evaluate(t));
        }

        void Finish()
        {
            complete = true;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
            if (autoKill) Kill(false);
        }

        internal void Kill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && !complete)
            {
                GotoEnd();
                complete = true;
                onComplete?.Invoke();
                if (!active) return;
            }
            active = false;
            playing = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        internal void Complete()
        {
            if (!active || complete) return;
            GotoEnd();
            onUpdate?.Invoke();
            Finish();
        }

        void GotoEnd()
        {
            StartOnce();
            delayElapsed = delay;
            position = duration;
            if (loops > 0) completedLoops = loops - 1;
            Goto();
        }

        internal void Rewind(bool play)
        {
            if (!active) return;
            position = 0f; completedLoops = 0; delayElapsed = 0f; complete = false;
            if (started) Goto();
            SetPlaying(play);
        }

        internal void SetPlaying(bool play)
        {
            if (!active || playing == play) return;
            playing = play;
            (play ? onPlay : onPause)?.Invoke();
        }

        float Evaluate(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(t);
            const float halfPi = Mathf.PI / 2f;
            switch (easeType == Ease.Unset ? DOTween.defaultEaseType : easeType)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * halfPi);
                case Ease.OutSine: return Mathf.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tween of one value between its start (read when it starts) and its end.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly T m_End;
        T m_Start;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter; m_Setter = setter; m_End = endValue; m_Lerp = lerp;
            this.duration = Math.Max(0f, duration);
        }
        internal override void Startup() => m_Start = m_Getter();
        internal override void Apply(float eased) => m_Setter(m_Lerp(m_Start, m_End, eased));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
        public static void Complete(this Tween t) => t.Complete();
        public static T Play<T>(this T t) where T : Tween { t.SetPlaying(true); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.SetPlaying(false); return t; }
        public static void Restart(this Tween t) => t.Rewind(true);
        public static void Rewind(this Tween t) => t.Rewind(false);
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t.active && t.playing && !t.complete;
        public static bool IsComplete(this Tween t) => t.complete;
        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) => includeLoops ? t.completedLoops * t.duration + t.position : t.position;
        /// <summary>For coroutines: yield return tween.WaitForCompletion();</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) => DOTween.Updater.StartCoroutine(WaitFor(t));
        static IEnumerator WaitFor(Tween t)
        {
            while (t.active && !t.complete) yield return null;
        }
    }
}
