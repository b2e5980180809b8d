using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseRayClicker2D : MonoBehaviour
{
    /// 20200417 add ray all
    public static RayHitAllInfo GetMouseRayAllHit(RayHitAllInfo rayHitAllInfo = null, bool useRadius = false, float radius = 0)
    {
        if (rayHitAllInfo == null)
        {
            rayHitAllInfo = ScriptableObject.CreateInstance<RayHitAllInfo>();
        }

        rayHitAllInfo.names = new List<string>();
        rayHitAllInfo.objs = new List<GameObject>();
        rayHitAllInfo.points = new List<Vector3>();

        Vector3 initScreenPos = GetInputPos(); // 返回屏幕坐标(w=0, h=0)
        Vector3 inputWorldPos = Camera.main.ScreenToWorldPoint(initScreenPos); // 手指/鼠标坐标——转为透视投影下的世界坐标
        Vector2 inputWorldPos2D = new Vector2(inputWorldPos.x, inputWorldPos.y); // 手指/鼠标坐标——二维向量世界坐标

        RaycastHit2D[] hits;
        if (!useRadius)
        {
            hits = Physics2D.RaycastAll(inputWorldPos2D, Vector2.zero); // 射线碰撞
        }
        else // 圆形辐射范围内的
        {
            hits = Physics2D.CircleCastAll(inputWorldPos2D, radius, Vector2.zero); // 射线碰撞
        }

        rayHitAllInfo.inputPos = initScreenPos;
        if (hits != null) //  如果击中物体
        {
            for (int i = 0; i < hits.Length; i++)
            {
                rayHitAllInfo.names.Add(hits[i].transform.name);
                rayHitAllInfo.objs.Add(hits[i].transform.gameObject);
                rayHitAllInfo.points.Add(hits[i].point);
            }
        }
        return rayHitAllInfo;
    }

    public static ClickInfo GetMouseRayHit(ClickInfo clickInfo = null, GameObject uiCanvas = null)
    {
        if (clickInfo == null)
        {
            clickInfo = ScriptableObject.CreateInstance<ClickInfo>();
        }
        clickInfo.ClearAll();

        Vector3 initScreenPos = GetInputPos(); // 返回屏幕坐标(w=0, h=0)
        Vector3 inputWorldPos = Camera.main.ScreenToWorldPoint(initScreenPos); // 手指/鼠标坐标——转为透视投影下的世界坐标
        Vector2 inputWorldPos2D = new Vector2(inputWorldPos.x, inputWorldPos.y); // 手指/鼠标坐标——二维向量世界坐标

        RaycastHit2D hit = Physics2D.Raycast(inputWorldPos2D, Vector2.zero); // 射线碰撞
        if (hit.collider != null) //  如果击中物体
        {
            clickInfo.clickPos = hit.point; // 击中物体的坐标赋值给Vector3传递 raycastPos
            clickInfo.objInitPos = hit.transform.position; // 保存击中点的物体的原始初始位置
            clickInfo.clickName = hit.transform.name;
            clickInfo.clickObj = hit.transform.gameObject;
            clickInfo.clickTag = hit.transform.tag;
        }

        clickInfo.inputPos = initScreenPos;
        clickInfo.clickOnUI = IsClickOnUI(uiCanvas); // canvas held graphic ray cast
        return clickInfo;
    }

    public static Vector3 GetInputWorldPosition(float z = 10)
    {
        Vector3 initScreenPos = GetInputPos(); // 返回屏幕坐标(w=0, h=0)
        initScreenPos = new Vector3(initScreenPos.x, initScreenPos.y, z);
        Vector3 inputWorldPos = Camera.main.ScreenToWorldPoint(initScreenPos); // 手指/鼠标坐标——转为透视投影下的世界坐标
        return inputWorldPos;
    }

    public static float GetCameraDistanceZ(Vector3 worldPos)
    {
        float dz = worldPos.z - Camera.main.transform.position.z;
        return dz;
    }

    public static Vector3 GetInputPos()
    {
        Vector3 initScreenPos = Vector3.zero;

#if UNITY_EDITOR
        if (Input.touchCount > 0)
        {
            Vector2 pos = Input.GetTouch(0).position;
            initScreenPos = new Vector3(pos.x, pos.y, 0);
        }
        else
        {
            initScreenPos = Input.mousePosition;
        }
#else
        if (Input.touchCount > 0)
        {
                Vector2 pos = Input.GetTouch(0).position;
                initScreenPos = new Vector3(pos.x, pos.y, 0);
        }
#endif
        return initScreenPos;
    }

    public static bool ClickDown()
    {
        bool ret = false;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                ret = true;
            }
        }
        return ret;
    }

    public static bool ClickUp()
    {
        bool ret = false;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                ret = true;
            }
        }
        return ret;
    }

    public static bool IsMouseOnUI(RectTransform rt)
    {
        bool isMouseOverPanel = false;
        if (rt == null)
        {
            return false;
        }

        Vector2 localMousePosition = rt.InverseTransformPoint(GetInputPos()); // 当前UGUI组件为参考系统的坐标值
        if (rt.rect.Contains(localMousePosition)) //这里的rect是rect坐标的
        {
            isMouseOverPanel = true;
        }
        return isMouseOverPanel;
    }

    public static bool IsClickOnUI(GameObject uiCanvas)
    {
        bool result = false;
        if (uiCanvas != null)
        {
            GraphicRaycaster graphicRaycaster = uiCanvas.GetComponent<GraphicRaycaster>();
            List<RaycastResult> uiHitList = new List<RaycastResult>();
            UIRayCast(graphicRaycaster, out uiHitList); // UI射线检测
            if (uiHitList.Count > 0)
            {
                result = true;
            }
        }
        return result;
    }

    private static void UIRayCast(GraphicRaycaster GRaycaster, out List<RaycastResult> result)
    {
        result = new List<RaycastResult>();
        PointerEventData pointerEventData = new PointerEventData(GameObject.Find("EventSystem").GetComponent<EventSystem>());
        pointerEventData.position = Input.mousePosition;
        GRaycaster.Raycast(pointerEventData, result);
    }
}
