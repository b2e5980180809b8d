using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 循环列表: a few item objects (the active children, laid out in one row or column, e.g. by a
/// Grid on this object) stand for an endless list. When the ScrollRect above moves this content, an
/// item that falls more than half the items' length behind the view's centre jumps to the other end,
/// and OnValueChange(item, index, realIndex) is called for it: index is the item's place among the
/// children, realIndex its place in the endless list (the first item starts at 0; it may go below 0).
/// SetDirty (in LateUpdate, after a dirty Grid on this object has laid them out) takes the children
/// where they are, numbers them 0.. in child order and calls OnValueChange for every item.
/// </summary>
public class WrapContent : MonoBehaviour
{
    public Action<Transform, int, int> OnValueChange;

    private bool dirty;
    private ScrollRect scroll;
    private List<Transform> items = new List<Transform>();
    private List<int> realIndexes = new List<int>();
    private Vector3 step;   // 相邻两项的距离
    private int axis;       // 0 横向，1 纵向

    public void SetDirty()
    {
        dirty = true;
    }

    void LateUpdate()
    {
        if (dirty)
        {
            dirty = false;
            Refresh();
        }
        else
        {
            Wrap();
        }
    }

    void Refresh()
    {
        Grid grid = GetComponent<Grid>();
        if (grid != null)
            grid.LayoutIfDirty();

        items.Clear();
        realIndexes.Clear();
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            items.Add(child);
            realIndexes.Add(realIndexes.Count);
        }
        scroll = GetComponentInParent<ScrollRect>();

        step = items.Count > 1 ? items[1].localPosition - items[0].localPosition : Vector3.zero;
        axis = Mathf.Abs(step.x) >= Mathf.Abs(step.y) ? 0 : 1;

        for (int i = 0; i < items.Count; i++)
            Notify(i);
        Wrap();
    }

    /// <summary>
    /// Moves every item that left the loop around the view's centre by the whole items' length.
    /// </summary>
    void Wrap()
    {
        if (scroll == null || items.Count < 2 || step[axis] == 0f)
            return;
        RectTransform view = scroll.viewport != null ? scroll.viewport : scroll.transform as RectTransform;
        if (view == null)
            return;

        Vector3 center = transform.InverseTransformPoint(view.TransformPoint(view.rect.center));
        float half = items.Count * 0.5f;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
                continue;
            bool moved = false;
            // 以项数为单位的距离
            float distance = (items[i].localPosition[axis] - center[axis]) / step[axis];
            while (distance < -half)
            {
                items[i].localPosition += step * items.Count;
                realIndexes[i] += items.Count;
                distance += items.Count;
                moved = true;
            }
            while (distance > half)
            {
                items[i].localPosition -= step * items.Count;
                realIndexes[i] -= items.Count;
                distance -= items.Count;
                moved = true;
            }
            if (moved)
                Notify(i);
        }
    }

    void Notify(int index)
    {
        if (OnValueChange != null && items[index] != null)
            OnValueChange(items[index], index, realIndexes[index]);
    }
}
