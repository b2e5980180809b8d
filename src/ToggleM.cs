/*
 * A Toggle that shows its first child when off and its second child when on, updated on value
 * changes or through ChangeVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleM : Toggle
{
    private GameObject back, fore;

    protected override void Awake()
    {
        back = transform.GetChild(0).gameObject;
        fore = transform.GetChild(1).gameObject;
        onValueChanged.AddListener((b) =>
        {
            back.SetActive(!b);
            fore.SetActive(b);
        });
    }
    public void ChangeVisible(bool curValue)
    {
        back.SetActive(!curValue);
        fore.SetActive(curValue);
    }
}
