// Stand-in for UnityEngine.EventSystems.BaseRaycaster: the enabled raycasters the EventSystem asks for UI hits.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
        public virtual int renderOrderPriority => int.MinValue;

        protected override void OnEnable() { base.OnEnable(); if (!s_Active.Contains(this)) s_Active.Add(this); }
        protected override void OnDisable() { s_Active.Remove(this); base.OnDisable(); }

        /// <summary>
        /// Unity's ToString also lists both priorities; this stub gives only the name and
        /// eventCamera.
        /// </summary>
        public override string ToString() => "Name: " + gameObject + "\neventCamera: " + eventCamera;
    }
}
