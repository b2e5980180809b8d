using UnityEngine;

/// <summary>
/// 网格布局: places the active RectTransform children in cells from the top-left corner of this
/// rect, left to right, then top to bottom. Layout runs in LateUpdate after SetDirty.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class Grid : MonoBehaviour
{
    public Vector2 cellSize = new Vector2(100f, 100f);
    public Vector2 spacing = Vector2.zero;
    /// <summary>
    /// Cells per row; 0 puts every child in one row, 1 makes one column.
    /// </summary>
    public int constraintCount = 0;

    private bool dirty;

    public void SetDirty()
    {
        dirty = true;
    }

    void LateUpdate()
    {
        LayoutIfDirty();
    }

    /// <summary>
    /// Lays the children out now if SetDirty was called since the last layout. WrapContent calls
    /// it before it reads the items' places.
    /// </summary>
    public void LayoutIfDirty()
    {
        if (!dirty)
            return;
        dirty = false;

        int i = 0;
        foreach (Transform child in transform)
        {
            RectTransform rt = child as RectTransform;
            if (rt == null || !child.gameObject.activeSelf)
                continue;

            int column = constraintCount > 0 ? i % constraintCount : i;
            int row = constraintCount > 0 ? i / constraintCount : 0;
            // 锚点放在左上角，和 GridLayoutGroup 一样
            rt.anchorMin = new Vector2(0f, 1f);
            rt.anchorMax = new Vector2(0f, 1f);
            rt.sizeDelta = cellSize;
            rt.anchoredPosition = new Vector2(column * (cellSize.x + spacing.x) + cellSize.x * rt.pivot.x,
                                              -row * (cellSize.y + spacing.y) - cellSize.y * (1f - rt.pivot.y));
            i++;
        }
    }
}
