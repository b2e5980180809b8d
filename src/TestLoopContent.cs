/*
 * Fills a wrap-content container with six prefab copies labelled 0–5, then lets the wrap relabel
 * them as it recycles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestLoopContent : MonoBehaviour
{
    public Grid grid;
    public WrapContent wrap;
    public GameObject prefab;

    /// <summary>
    /// Holds the six created items in creation order, so the callback's index selects an entry
    /// directly.
    /// </summary>
    private List<RectTransform> allItem=new List<RectTransform>();
    void Start()
    {
        for (int i = 0; i < 6; i++)
        {
            GameObject item=Instantiate(prefab);
            item.transform.SetParent(wrap.transform);
            item.transform.localScale=Vector3.one;
            item.name=i.ToString();
            item.transform.Find("Text").GetComponent<Text>().text=i.ToString();
            allItem.Add(item.transform as RectTransform);
        }
        grid.SetDirty();
        // The index is the item's slot in allItem, which must stay below six. realIndex is the
        // logical position shown in the label, so one slot can display many values as content
        // scrolls.
        wrap.OnValueChange=(item,index,realIndex) => {
            allItem[index].Find("Text").GetComponent<Text>().text=realIndex.ToString();
        };
        wrap.SetDirty();
    }

    void Update()
    {
        
    }
}
