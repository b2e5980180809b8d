using UnityEngine;
using UnityEngine.UI;

public static class UIExtern
{
    /// <summary>
    /// 设置UI宽高，宽高小于0，尺寸不变
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public static void SetRectSize(this Transform trans, float width, float height)
    {
        RectTransform rect = trans.GetComponent<RectTransform>();
        if (rect)
        {
            // A negative value leaves that axis unchanged, and both negative does nothing. For
            // example, SetRectSize(-1, 50) sets only the height.
            if (width < 0 && height >= 0)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            else if (height < 0 && width >= 0)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            else if (height >= 0 && width >= 0)
            {
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
        }
    }
    /// <summary>
    /// 开启和关闭图片的射线碰撞检测
    /// </summary>
    /// <param name="t"></param>
    /// <param name="enable"></param>
    public static void SwitchGraphicRaycaster(this Transform t, bool enable)
    {
        // Includes this object itself but skips inactive children, which keep their current
        // raycastTarget.
        var imgAry = t.GetComponentsInChildren<Graphic>();

        for (int i = 0; i < imgAry.Length; i++)
        {
            imgAry[i].raycastTarget = enable;
        }

        CanvasGroup cg = t.GetComponent<CanvasGroup>();
        if (cg)
        {
            // The dimmed look needs a CanvasGroup on this object itself. Disabled shows at 0.4
            // alpha.
            cg.alpha = enable == true ? 1 : 0.4f;
        }
    }

    /// <summary>
    /// 将屏幕坐标转换到UI相对坐标
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="screenPoint">屏幕坐标点</param>
    /// <returns></returns>
    public static Vector2 ConvertScreenPointToUI(this Transform rect, Vector2 screenPoint)
    {
        Vector2 localPoint = Vector2.zero;

        // Searched by tag on every call. The static field keeps the last camera found if the tag
        // later disappears.
        var cameraObj = GameObject.FindGameObjectWithTag(uiCameraTag);
        if (cameraObj)
        {
            uiCamera = cameraObj.GetComponent<Camera>();
        }

        if (uiCamera == null)
            Debug.Log("UI:<color =red>!!!!请设置UICamera的标签为UICamera</color>");
        // The UI camera found above renders the canvas. The result is relative to the rect's
        // pivot, so a centred pivot gives (0, 0) at the centre.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect.GetComponent<RectTransform>(), screenPoint, uiCamera, out localPoint);
        return localPoint;
    }

    static Camera uiCamera;
    public static string uiCameraTag = "UICamera";
}
