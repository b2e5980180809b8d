// Stand-in for UnityEngine.Canvas, RenderMode and CanvasGroup: state only, nothing is drawn. A root canvas (not world space) is laid out at the Screen size (see RectTransform).

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        float m_ScaleFactor = 1f;
        /// <summary>Only a root canvas has its own scale (set by a CanvasScaler); a nested one reports its root's.</summary>
        public float scaleFactor
        {
            get => isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor;
            set { if (value > 0) m_ScaleFactor = value; }
        }

        /// <summary>No enabled canvas above this one.</summary>
        public bool isRootCanvas => ParentCanvas() == null;
        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); p != null; p = p.ParentCanvas()) c = p;
                return c;
            }
        }
        public int renderOrder => sortingOrder;

        Canvas ParentCanvas()
        {
            Transform t = transform?.parent;
            for (; t != null; t = t.parent)
                foreach (Canvas c in t.gameObject.GetComponents<Canvas>())
                    if (c.enabled) return c;
            return null;
        }
    }

    /// <summary>alpha is kept for the code to read; interactable gates Selectables below it, blocksRaycasts gates UI raycasts.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
