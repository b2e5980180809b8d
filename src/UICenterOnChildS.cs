/*
 * Snaps a vertical list so that one child of contentRoot sits centered in this rect. InitPageArray
 * records the children and works out one anchored y position per item, spaced by itemHeight.
 * OnEndDrag picks the position nearest the current scroll, and Update eases contentRoot toward
 * that target while canMove is set. OnBeginDrag clears canMove so the easing does not fight the
 * drag. ToLeft, ToRight and SetCurrentPageIndex only change the target, and they need
 * InitPageArray to have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UICenterOnChildS : MonoBehaviour,
IBeginDragHandler, IEndDragHandler
{

    public float scrollSpeed = 8f;  // 定义滑动速度
    public float itemHeight;

    public RectTransform contentRoot;
    private RectTransform scrollRect;

    /// <summary>
    /// 定义页的引导数组
    /// </summary>
    private float[] pageArray;

    /// <summary>
    /// 目标页面位置
    /// </summary>
    private float targetPagePosition;
    /// <summary>
    /// 定义标记变量，控制是否移动到目标页
    /// </summary>
    public bool canMove = false;

    private List<Transform> items = new List<Transform>();

    /// <summary>
    /// 总页数
    /// </summary>
    private int pageCount;

    /// <summary>
    /// 当前页码
    /// </summary>
    /// 
    private int currentPage;
    //让他基于本身的高度来移动


    private float scrollRectHeight;
    private float contentHeight;


    void Awake()
    {

        //获取ScrollRect对象
        scrollRect = this.GetComponent<RectTransform>();
    }
    public void Clear()
    {


        var childCount = contentRoot.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Always removes child 0 because DestroyImmediate detaches it at once and the next
            // child shifts down; the count is taken beforehand for the same reason.
            DestroyImmediate(contentRoot.GetChild(0).gameObject);

        }
        items.Clear();
    }
    /// <summary>
    /// 初始化层级
    /// </summary>

    public void InitPageArray()
    {



        // Appends to items without clearing it, so Clear must run before re-initialising or the
        // children are counted twice.
        foreach (Transform child in contentRoot)
        {
            items.Add(child);
        }
        pageCount = items.Count;
        //定义引导数组
        pageArray = new float[pageCount];
        scrollRectHeight = scrollRect.sizeDelta.y;
        contentHeight = contentRoot.sizeDelta.y;

        //从-scrollRect高度/2+item的高度/2


        float offsetY =   -scrollRectHeight / 2 +  itemHeight / 2;
        float maxHeight = contentHeight - scrollRectHeight / 2;


        //设置第一页的偏移量，使它看起来是在中间的
        contentRoot.anchoredPosition = new Vector2(0, offsetY);
        for (int i = 0; i < pageCount; i++)
        {
            pageArray[i] = offsetY + i * itemHeight;
        }

    }
    void Update()
    {
        if (canMove)
        {
            // Each frame closes scrollSpeed times deltaTime of the remaining gap, about 13% at 8
            // and 60 fps, so the position approaches the target without reaching it exactly.
            contentRoot.anchoredPosition = new Vector2(0, Mathf.Lerp(contentRoot.anchoredPosition.y, targetPagePosition, scrollSpeed * Time.deltaTime));
        }

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        canMove = false;
        Debug.Log("isDragTrue");
    }

    //当在object上释放按键 
    public void OnEndDrag(PointerEventData eventData)
    {

        float tabbleOffsetY = contentRoot.anchoredPosition.y;
        int tempIndex = 0;
        if (pageArray == null || pageArray.Length == 0)
        {
            return;
        }
        // Linear search for the nearest page; on a tie the lower index wins, because only a
        // strictly smaller distance replaces the current pick.
        float offsetTemp = Mathf.Abs(pageArray[tempIndex] - tabbleOffsetY);
        for (int i = 1; i < pageArray.Length; i++)
        {
            float offsetTemp2 = Mathf.Abs(pageArray[i] - tabbleOffsetY);
            if (offsetTemp2 < offsetTemp)
            {
                tempIndex = i;
                offsetTemp = offsetTemp2;
            }
        }
        //设置滑动到那一页
        targetPagePosition = pageArray[tempIndex];
        currentPage = tempIndex;
        Debug.Log("curPageIndex:" + currentPage);
        canMove = true;
        // The child index matches the page index because pageArray was built from the same
        // children in order; the child must contain a ToggleM.
        contentRoot.GetChild(currentPage).GetComponentInChildren<ToggleM>().isOn = true;
    }

    public void ToLeft()
    {
        if (currentPage > 0)
        {
            // Does not set canMove, so the list moves only if canMove is already true, for example
            // after a drag.
            currentPage--;
            targetPagePosition = pageArray[currentPage];
            Debug.Log("ToLefttargetPagePosition:" + targetPagePosition);
        }
    }
    public void ToRight()
    {
        if (currentPage < pageCount - 1)
        {
            currentPage++;
            targetPagePosition = pageArray[currentPage];
            Debug.Log("ToRighttargetPagePosition:" + targetPagePosition);
        }
    }
    public int GetCurrentPageIndex()
    {
        return currentPage;
    }
    public void SetCurrentPageIndex(int index)
    {
        // The index is not range-checked; it must lie in 0 to pageCount-1.
        this.currentPage = index;
        targetPagePosition = pageArray[currentPage];
    }

    public int GetTotalPages()
    {
        return pageCount;
    }
}
