/*
 * Forwards EventSystem pointer, selection and drag-and-drop callbacks to public delegate fields,
 * passing the GameObject the component sits on with the event data. Get returns the existing
 * component or adds one, so callers attach handlers through Get(go).onPointerClick and the like. A
 * callback with no delegate assigned does nothing.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

public class UEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, ISelectHandler, IUpdateSelectedHandler, IDragHandler, IDropHandler, IBeginDragHandler, IEndDragHandler
{

    /// <summary>
    /// These are plain fields, so assigning with = drops any earlier handler while += adds to it.
    /// </summary>
    public UnityAction<GameObject, PointerEventData> onPointerClick;
    public UnityAction<GameObject, PointerEventData> onPointerDown;
    public UnityAction<GameObject, PointerEventData> onPointerEnter;
    public UnityAction<GameObject, PointerEventData> onPointerExit;
    public UnityAction<GameObject, PointerEventData> onPointerUp;

    public UnityAction<GameObject, BaseEventData> onSelect;
    public UnityAction<GameObject, BaseEventData> onUpdateSelect;
   
    public UnityAction<GameObject, PointerEventData> onDrag;
    public UnityAction<GameObject, PointerEventData> onDrop;

    public UnityAction<GameObject, PointerEventData> onBeginDrag;
    public UnityAction<GameObject, PointerEventData> onEndDrag;


    /// <summary>
    /// Calling Get twice on the same object returns the same listener, so handlers from different
    /// callers end up on one component.
    /// </summary>
    public static UEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UEventListener>();
        // Unity's bool conversion of a component is false when GetComponent found none.
        if (!listener)
        {
            listener = go.AddComponent<UEventListener>();
        }
        return listener;
    }

    #region Interface
    /// <summary>
    /// The interfaces are implemented explicitly, so these methods are reached only through the
    /// interfaces, as the EventSystem calls them.
    /// </summary>
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (onPointerClick != null)
        {
            onPointerClick(this.gameObject, eventData);
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(this.gameObject, eventData);
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (onPointerEnter != null)
        {
            onPointerEnter(this.gameObject, eventData);
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (onPointerExit != null)
        {
            onPointerExit(this.gameObject, eventData);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
        {
            onPointerUp(this.gameObject, eventData);
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        if (onSelect != null)
        {
            onSelect(this.gameObject, eventData);
        }
    }

    /// <summary>
    /// The EventSystem calls this every frame while the object is selected.
    /// </summary>
    void IUpdateSelectedHandler.OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null)
        {
            onUpdateSelect(this.gameObject, eventData);
        }
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
        if (onDrag != null) {
            onDrag(this.gameObject, eventData);
        }
    }

    /// <summary>
    /// OnDrop goes to the object under the pointer when a drag ends, which need not be the dragged
    /// one.
    /// </summary>
    void IDropHandler.OnDrop(PointerEventData eventData) {
        if (onDrop != null) {
            onDrop(this.gameObject, eventData);
        }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
        if (onBeginDrag != null) {
            onBeginDrag(this.gameObject, eventData);
        }
    }

    /// <summary>
    /// Sent to the object that received OnBeginDrag.
    /// </summary>
    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
        if (onEndDrag != null) {
            onEndDrag(this.gameObject, eventData);
        }
    }
    #endregion
}
