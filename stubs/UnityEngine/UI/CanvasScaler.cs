// Stand-in for UnityEngine.UI.CanvasScaler: sets its root canvas's scaleFactor from the Screen size, as Unity's does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unlike Unity's CanvasScaler, this enum has no ConstantPhysicalSize member.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0, 1)] public float matchWidthOrHeight;

        /// <summary>
        /// No OnDisable resets the canvas here, while Unity's scaler sets the scale factor back to
        /// 1 when it is disabled.
        /// </summary>
        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();

        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            canvas.scaleFactor = uiScaleMode == ScaleMode.ScaleWithScreenSize ? ScreenSizeScale() : uiScaleMode == ScaleMode.ConstantPixelSize ? scaleFactor : Screen.dpi / 96f;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }

        float ScreenSizeScale()
        {
            if (referenceResolution.x <= 0 || referenceResolution.y <= 0) return 1f;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default:
                    float log = Mathf.Lerp(Mathf.Log(w, 2), Mathf.Log(h, 2), matchWidthOrHeight);
                    return Mathf.Pow(2, log);
            }
        }
    }
}
