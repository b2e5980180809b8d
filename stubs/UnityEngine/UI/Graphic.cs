// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: colour and raycast target of a UI element; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The nearest active and enabled Canvas up the parents.</summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (Canvas c in t.gameObject.GetComponents<Canvas>())
                        if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        /// <summary>As Unity's Graphic.Raycast: false under a CanvasGroup that blocks no raycasts (up to one that ignores its parents' groups or a canvas with its own sorting).</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (c is Canvas cv && cv.overrideSorting) stop = true;
                    if (c is CanvasGroup g && g.enabled && !ignoreParentGroups)
                    {
                        if (!g.blocksRaycasts) return false;
                        if (g.ignoreParentGroups) ignoreParentGroups = true;
                    }
                }
                if (stop) break;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
