// Stand-in for UnityEngine.UI.GraphicRaycaster: hits the active raycast-target Graphics of its canvas whose screen rect contains the point (see EventSystem).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }
        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;
        public override int renderOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.renderOrder : base.renderOrderPriority;

        /// <summary>Appends the hits, each with its hierarchy depth (later drawn = higher) and the canvas's sorting order.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            Camera cam = eventCamera;
            Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
            // Depth here is the index in GetComponentsInChildren order, not Unity's Graphic.depth.
            // Hits are also appended unsorted, while Unity's raycaster sorts them highest depth
            // first.
            for (int depth = 0; depth < graphics.Length; depth++)
            {
                Graphic g = graphics[depth];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.canvas != c || g.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!g.Raycast(eventData.position, cam)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, depth = depth, index = resultAppendList.Count,
                    sortingOrder = c.sortingOrder, screenPosition = eventData.position, worldPosition = g.transform.position,
                    worldNormal = g.transform.rotation * Vector3.back
                });
            }
        }
    }
}
