/*
 * Turns a left-button press into a world hit point by casting a ray from the pressed screen
 * position, unless a UI canvas reports UI under the cursor. ClickDown is the shared gate: it fires
 * only on the press frame and consults IsClickOnUI, which asks UIRayCast for graphic hits. Click
 * uses Camera.main at unlimited distance, while ClickRaycast takes its own camera and distance and
 * skips the UI check by passing no canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 *  ==========   鼠标点击  ==========
 */


public partial class MouseRayClicker : MonoBehaviour
{
    public static bool Click(ref Vector3 clickPos, ref string clickName, GameObject uiCanvas)
    {
        // True means a press happened, even when the physics ray hits nothing; then clickPos and
        // clickName keep the caller's values.
        bool ret = false;

        Vector3 clickDownPos;
        if (ClickDown(out clickDownPos, uiCanvas))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(clickDownPos);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                clickPos = hit.point;
                clickName = hit.transform.name;
            }

            ret = true;
        }

        return ret;
    }


    // 检测UI
    static bool IsClickOnUI(GameObject uiCanvas)
    {
        bool bClickUI = false;
        // With no canvas the press is never treated as over UI, which is how ClickRaycast opts out
        // of the UI check.
        if (uiCanvas != null)
        {
            GraphicRaycaster m_GraphicRaycaster = uiCanvas.GetComponent<GraphicRaycaster>();
            List<RaycastResult> hitResults = new List<RaycastResult>();
            UIRayCast(m_GraphicRaycaster, out hitResults);
            if (hitResults.Count > 0)
            {
                bClickUI = true;
            }
        }

        return bClickUI;
    }

    /// <summary>
    /// 对ui画布进行射线拾取
    /// </summary>
    static void UIRayCast(GraphicRaycaster GRaycaster, out List<RaycastResult> result)
    {
        result = new List<RaycastResult>();
        // The EventSystem is looked up by object name on every call, so the scene needs an object
        // named exactly "EventSystem".
        PointerEventData eventData = new PointerEventData(GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>());
        eventData.position = Input.mousePosition;
        GRaycaster.Raycast(eventData, result);//返回射线碰撞到的UI对象
    }

    /// <summary>
    /// 点击发射射线
    /// </summary>
    public static bool ClickRaycast(Camera cam, out RaycastHit hit, float maxDistance)
    {
        bool ret = false;

        hit = new RaycastHit();

        Vector3 clickDownPos = Vector3.zero;
        if (ClickDown(out clickDownPos, null))
        {
            Ray ray = cam.ScreenPointToRay(clickDownPos);
            ret = Physics.Raycast(ray, out hit, maxDistance);
        }

        return ret;
    }

    /// <summary>
    /// True on the frame a press starts, when it is not on the given UI canvas; pos is the
    /// press's screen position.
    /// </summary>
    static bool ClickDown(out Vector3 pos, GameObject uiCanvas)
    {
        pos = Input.mousePosition;
        return Input.GetMouseButtonDown(0) && !IsClickOnUI(uiCanvas);
    }
}
