// Stand-in for DOTween (DG.Tweening): the DOTween entry point, its enums and delegates, and the hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>Creates and controls tweens. They are stepped each frame by a hidden [DOTween] object (DontDestroyOnLoad).</summary>
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Updater;

        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        public static void Init() => EnsureUpdater();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped));
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped));
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Add(new TweenerCore<Color>(getter, setter, endValue, duration, Color.LerpUnclamped));

        /// <summary>Kills the tweens whose target or id is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, t => t.Kill(complete));
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        public static int Complete(object targetOrId) => Each(targetOrId, t => t.Complete());
        public static int Pause(object targetOrId) => Each(targetOrId, t => t.Pause());
        public static int Play(object targetOrId) => Each(targetOrId, t => t.Play());
        public static bool IsTweening(object targetOrId) => s_Tweens.Exists(t => Matches(t, targetOrId) && t.IsPlaying());

        static bool Matches(Tween t, object targetOrId) => targetOrId == null || Equals(t.target, targetOrId) || Equals(t.id, targetOrId);
        static int Each(object targetOrId, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.active && Matches(t, targetOrId)) { action(t); n++; }
            return n;
        }

        internal static Tweener Add(Tweener t)
        {
            EnsureUpdater();
            s_Tweens.Add(t);
            return t;
        }
        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        internal static DOTweenComponent Updater { get { EnsureUpdater(); return s_Updater; } }
        static void EnsureUpdater()
        {
            if (s_Updater) return;
            var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Updater = go.AddComponent<DOTweenComponent>();
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active) continue;
                // Safe mode: a tween whose target object was destroyed is killed.
                if (t.target is UnityEngine.Object o && !o) { t.Kill(false); continue; }
                try { t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(false); }
            }
        }

        /// <summary>The updater went away (runner reset): its tweens go with it.</summary>
        internal static void UpdaterDestroyed(DOTweenComponent c)
        {
            if (!ReferenceEquals(c, s_Updater)) return;
            s_Updater = null;
            foreach (Tween t in s_Tweens.ToArray()) t.active = false;
            s_Tweens.Clear();
        }
    }

    /// <summary>The hidden behaviour that steps every tween once a frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
        void OnDestroy() => DOTween.UpdaterDestroyed(this);
    }
}
