// Stand-in for UnityEngine.EventSystems.EventSystem: current, selection, RaycastAll and IsPointerOverGameObject.
// IsPointerOverGameObject() (any pointerId): true when the pointer, Input.mousePosition (the last position the runner pressed
// or dragged to; it stays after release), is over UI: a raycast through every enabled GraphicRaycaster hits an active,
// enabled Graphic with raycastTarget on, on an enabled Canvas, not under a CanvasGroup with blocksRaycasts off, whose
// screen rectangle contains the point (see RectTransform for how rects map to screen pixels). It is computed on each call,
// so the answer depends only on the UI's state and the pointer. Clicks sent by path with StubInput do not move the pointer.
// Pointer input itself is not turned into UI events here: the host and tests send those with StubInput.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        GameObject m_Selected;
        bool m_Selecting;

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current
        {
            get => s_Systems.Count > 0 ? s_Systems[0] : null;
            set
            {
                if (value == null) return;
                s_Systems.Remove(value);
                s_Systems.Insert(0, value);
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => m_Selected;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        /// <summary>Sends OnDeselect to the old selection and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            m_Selecting = true;
            try
            {
                if (selected == m_Selected) return;
                ExecuteEvents.Execute<IDeselectHandler>(m_Selected, pointer, (h, d) => h.OnDeselect(d));
                m_Selected = selected;
                ExecuteEvents.Execute<ISelectHandler>(m_Selected, pointer, (h, d) => h.OnSelect(d));
            }
            finally { m_Selecting = false; }
        }

        /// <summary>Hits of every enabled raycaster, topmost first (sort order, then sorting order, then hierarchy depth).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in BaseRaycaster.s_Active.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            List<RaycastResult> sorted = raycastResults
                .OrderByDescending(x => x.module.sortOrderPriority)
                .ThenByDescending(x => x.module.renderOrderPriority)
                .ThenByDescending(x => x.sortingOrder)
                .ThenByDescending(x => x.depth)
                .ThenBy(x => x.distance)
                .ThenBy(x => x.index).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId)
        {
            var data = new PointerEventData(this) { pointerId = pointerId, position = Input.mousePosition };
            var hits = new List<RaycastResult>();
            RaycastAll(data, hits);
            return hits.Count > 0;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Systems.Contains(this)) s_Systems.Add(this);
        }
        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }
        protected override void Start()
        {
            base.Start();
            if (firstSelectedGameObject != null && m_Selected == null) SetSelectedGameObject(firstSelectedGameObject);
        }

        /// <summary>As the input module does each frame: OnUpdateSelected to the selected object.</summary>
        protected virtual void Update()
        {
            if (current != this || m_Selected == null) return;
            ExecuteEvents.Execute<IUpdateSelectedHandler>(m_Selected, new BaseEventData(this), (h, d) => h.OnUpdateSelected(d));
        }

        public override string ToString() => "Selected: " + m_Selected;
    }
}
