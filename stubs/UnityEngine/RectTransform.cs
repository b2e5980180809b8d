// Stand-in for UnityEngine.RectTransform and RectTransformUtility: a UI element's rectangle laid out against its parent's.
// anchoredPosition, sizeDelta, anchors and pivot are the element's own values (a new one: anchors and pivot 0.5, size
// 100x100, as in Unity); localPosition follows them: localPosition.xy = the parent rect's anchor reference point +
// anchoredPosition, re-derived when any RectTransform member is used and at the start of every frame, so a parent that
// was resized moves its children. Code that writes localPosition or position directly is taken over into
// anchoredPosition. A root Canvas (not world space) is driven like Unity's: its rect is the Screen size divided by its
// scaleFactor, it sits at the screen centre with localScale = scaleFactor, so the world position of any element under it is
// its position in screen pixels.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        // the localPosition this RectTransform last derived; a different one was written by other code
        Vector3 m_DerivedLocal;
        bool m_Derived;

        public RectTransform() { LayoutPass.Ensure(); }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot; m_DerivedLocal = r.m_DerivedLocal; m_Derived = r.m_Derived;
            }
            else
            {
                // a plain Transform turned into a RectTransform keeps its place: defaults put the anchor point on the parent's pivot
                m_AnchoredPosition = new Vector2(o.localPosition.x, o.localPosition.y);
                m_Derived = false;
            }
        }

        public Vector2 anchorMin { get { Sync(); return m_AnchorMin; } set { Sync(); m_AnchorMin = value; Derive(); } }
        public Vector2 anchorMax { get { Sync(); return m_AnchorMax; } set { Sync(); m_AnchorMax = value; Derive(); } }
        public Vector2 pivot { get { Sync(); return m_Pivot; } set { Sync(); m_Pivot = value; Derive(); } }
        public Vector2 sizeDelta { get { Sync(); return m_SizeDelta; } set { Sync(); m_SizeDelta = value; Derive(); } }
        public Vector2 anchoredPosition { get { Sync(); return m_AnchoredPosition; } set { Sync(); m_AnchoredPosition = value; Derive(); } }
        public Vector2 offsetMin
        {
            get { Sync(); return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
                Derive();
            }
        }
        public Vector2 offsetMax
        {
            get { Sync(); return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
                Derive();
            }
        }

        /// <summary>The rectangle in this element's local space (relative to its pivot).</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Sync();
            int i = (int)axis;
            Vector2 parentSize = ParentRect().size;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - parentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
            Derive();
        }

        /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements."); return; }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        // ---- layout ----
        Canvas DrivingCanvas()
        {
            Canvas c = gameObject?.GetComponent<Canvas>();
            return c != null && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas ? c : null;
        }

        Vector2 Size()
        {
            Canvas c = DrivingCanvas();
            if (c != null)
            {
                float s = c.scaleFactor > 0 ? c.scaleFactor : 1f;
                return new Vector2(Screen.width / s, Screen.height / s);
            }
            Vector2 parentSize = ParentRect().size;
            return Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
        }

        Rect ParentRect() => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return pr.position + Vector2.Scale(pr.size, anchor);
        }

        /// <summary>Takes over a localPosition written by other code, or re-derives localPosition from the layout.</summary>
        internal void Sync()
        {
            if (gameObject == null) return;
            LayoutPass.Ensure();
            Canvas c = DrivingCanvas();
            if (c != null)
            {
                float s = c.scaleFactor > 0 ? c.scaleFactor : 1f;
                localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                localScale = new Vector3(s, s, s);
                m_AnchorMin = Vector2.zero; m_AnchorMax = Vector2.zero;
                m_SizeDelta = new Vector2(Screen.width / s, Screen.height / s);
                m_AnchoredPosition = new Vector2(localPosition.x, localPosition.y);
                m_DerivedLocal = localPosition; m_Derived = true;
                return;
            }
            Vector3 lp = localPosition;
            if (m_Derived && (lp.x != m_DerivedLocal.x || lp.y != m_DerivedLocal.y))
            {
                m_AnchoredPosition = new Vector2(lp.x, lp.y) - AnchorReference();
                m_DerivedLocal = lp;
                return;
            }
            Derive();
        }

        void Derive()
        {
            if (gameObject == null) return;
            if (DrivingCanvas() != null) { Sync(); return; }
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            Vector3 lp = new Vector3(p.x, p.y, localPosition.z);
            if (lp.x != localPosition.x || lp.y != localPosition.y) localPosition = lp;
            m_DerivedLocal = localPosition;
            m_Derived = true;
        }

        /// <summary>Re-derives every live RectTransform top-down at the start of each frame.</summary>
        static class LayoutPass
        {
            static readonly Action s_Pass = Run;
            internal static void Ensure()
            {
                if (!StubEngine.FrameStartActions.Contains(s_Pass)) StubEngine.FrameStartActions.Add(s_Pass);
            }
            static void Run()
            {
                foreach (GameObject root in StubEngine.Roots.ToArray()) Walk(root.transform);
                Ensure();
            }
            static void Walk(Transform t)
            {
                if (t.gameObject == null || t.gameObject.m_Destroyed) return;
                if (t is RectTransform rt) rt.Sync();
                foreach (Transform c in t.m_Children.ToArray()) Walk(c);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A screen point as a point in the rect's local space (relative to its pivot); false when the ray misses its plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            Vector3 l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            rect.Sync();
            Vector3 normal = rect.rotation * Vector3.back;
            Vector3 onPlane = rect.position;
            Ray ray;
            if (UsesCamera(rect, cam)) ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            else ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, onPlane.z - 100f), Vector3.forward);
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float dist = Vector3.Dot(onPlane - ray.origin, normal) / denom;
            worldPoint = ray.origin + ray.direction * dist;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local)) return false;
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }

        /// <summary>Without a camera a world point's x, y are its screen pixels (overlay canvas).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        static bool UsesCamera(RectTransform rect, Camera cam)
        {
            if (cam == null) return false;
            Canvas c = rect.GetComponentInParent<Canvas>();
            return c == null || c.rootCanvas.renderMode == RenderMode.WorldSpace;
        }
    }
}
