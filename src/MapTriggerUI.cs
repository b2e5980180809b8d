/*
 * Lets the online map take drag and zoom input only while a touch is held that began inside
 * uiPanel and not over another EventSystem UI object. The end of the first touch locks the map
 * again. MouseRayClicker2D reads only touches here, so mouse input alone never unlocks it.
 */
using InfinityCode.OnlineMapsExamples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapTriggerUI : MonoBehaviour
{
    public OnlineMapsTileSetControl mapControl;
    public RectTransform uiPanel;
    public bool onTriggerUI;
    public bool pointerDown;
    public bool pointerIn;

    void Start()
    {
        onTriggerUI = false;
    }

    void Update()
    {
        if (MouseRayClicker2D.ClickDown() && MouseRayClicker2D.IsMouseOnUI(uiPanel) && !EventSystem.current.IsPointerOverGameObject()) // 20210618 fix double click
        {
            onTriggerUI = true;
            Debug.Log("onTriggerUI_True");
        }
        else if (MouseRayClicker2D.ClickUp())
        {
            onTriggerUI = false;
        }
       
        // These flags are written every frame, so any other code setting them is overridden on the
        // next Update.
        if (onTriggerUI)
        {
            if (mapControl != null)
            {
                mapControl.allowUserControl = true;
                mapControl.allowZoom = true;
            }
        }
        else
        {
            if (mapControl != null)
            {
                mapControl.allowUserControl = false;
                mapControl.allowZoom = false;
            }
        }
    }
}
