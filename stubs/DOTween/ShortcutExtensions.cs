// Stand-in for DOTween (DG.Tweening) shortcuts: DOMove/DOLocalMove/DORotate/DOLocalRotate/DOScale on Transform, DOFade on CanvasGroup and Graphic, DOColor on Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.position, x => target.position = Snap(x, snapping), endValue, duration).SetTarget(target);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration).SetTarget(target);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, true, endValue, duration, mode);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(() => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration).SetTarget(target);
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        /// <summary>Euler angles are tweened; Fast takes the short way round on each axis, FastBeyond360 the literal difference.</summary>
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = Vector3.zero, delta = Vector3.zero;
            return DOTween.To(() =>
            {
                from = local ? target.localEulerAngles : target.eulerAngles;
                delta = endValue - from;
                if (mode == RotateMode.Fast)
                    delta = new Vector3(Mathf.DeltaAngle(from.x, endValue.x), Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
                return 0f;
            }, p =>
            {
                Quaternion q = Quaternion.Euler(from + delta * p);
                if (local) target.localRotation = q; else target.rotation = q;
            }, 1f, duration).SetTarget(target);
        }
    }
}
