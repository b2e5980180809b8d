using UnityEngine;

[CreateAssetMenu]
public class ClickInfo : ScriptableObject
{
    public Vector3 inputPos; // 鼠标点击的初始位置（屏幕空间）
    public Vector3 clickPos; // 地形点击的位置（世界空间）
    public Vector3 objInitPos;
    public string clickName; // 被射线打到的物体名字
    public string clickTag; // 被射线打到的物体标签
    public GameObject clickObj; // 被射线打到的物体
    public bool clickOnUI; // 是否点到UI

    public Vector3 LocalVec;

    // 点击位置 - 目标位置 = 偏移路径
    public Vector3 ClickLocalPos()
    {
        return clickPos - clickObj.transform.position;
    }

    // 若目标名非空，查找目标物体并记录其位置
    public void CheckTarget(string targetName)
    {
        // A null name passes this check too. A missing object leaves clickObj null and
        // objInitPos as it was.
        if (targetName != string.Empty)
        {
            clickObj = GameObject.Find(targetName);
            if (clickObj != null)
                objInitPos = clickObj.transform.position;
        }
    }

    public void ClearAll()
    {
        inputPos = Vector3.zero;
        clickPos = Vector3.zero;
        objInitPos = Vector3.zero;
        clickName = string.Empty;
        clickTag = string.Empty;
        clickObj = null;
        clickOnUI = false;
        LocalVec = Vector3.zero;
    }
}
