/*
 * Shows and hides the route map panel and switches it between a small corner layout and a large
 * layout, with separate rect values for portrait and landscape. Other code drives it through
 * MsgCenter keys that are registered in Awake and removed in OnDestroy, and the three GPSRoute
 * keys are passed on to m_GPSRoute. Opening lays out the small map at once, and after delayTime a
 * coroutine turns on the map camera and mask images. Closing stops that coroutine and hides them.
 * The static MapSmall holds the current size for every instance and is reset to true on destroy.
 */
using InfinityCode.OnlineMapsExamples;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RENVARIX;
using RENVARIX.Data;
using RENVARIX.UI;

public class MapManager : MonoBehaviour
{
    public CanvasScaler mapUIScaler;
    public GameObject mapObj;
    public GameObject maskPanel;

    public GPSRoute m_GPSRoute;

    public RectTransform maskRT; // held on ui panel mask Image rect trans
    public RectTransform maskBG_RT; // held on ui panel mask bg rect trans

    public UILinkMapCamera uiLinkMapCamera;

    public GameObject btSmall; // the button to small map

    public GameObject markerObj;

    /// <summary>
    /// Set only by OpenMap. While it is false, an orientation change leaves the layout alone.
    /// </summary>
    public bool open;
    public float delayTime = 5.0f;
    /// <summary>
    /// Static, so its value outlives this object. OnDestroy puts it back to true so the next
    /// MapManager starts small.
    /// </summary>
    public static bool MapSmall=true;
    void Awake()
    {
        // function register
        MsgCenter.RegisterMsg(this, "MapManager_OpenMap", OpenMap);
        MsgCenter.RegisterMsg(this, "MapManager_SwitchMap", SwitchMap);
        MsgCenter.RegisterMsg(this, "GPSRoute_ChangeVideoID", ChangeVideoID);
        MsgCenter.RegisterMsg(this, "GPSRoute_InitMap", InitMap);
        MsgCenter.RegisterMsg(this, "GPSRoute_InitScenicPoint", InitScenicPoint);

        // init machin scene 2020.11.09
        ScreenOriginChanger.Instance.OnScreenChangeToLandscape += ScreenChangeToLandscape;
        // A missing key reads as 1, so the map opens by default. Any stored value other than 1
        // closes it.
        bool mapState = PlayerPrefs.GetInt("HideMap", 1) == 1 ? true : false;
        Debug.Log("map state:" + mapState);
        // This runs before Start, which then turns the camera and background image off again. With
        // the map open, they come back only when DelayShowMapImage fires after delayTime, which is
        // 5 seconds by default.
        OpenMap(mapState);
    }
    IEnumerator Start()
    {
        maskPanel.GetComponent<Image>().raycastTarget = false; // 20201115 fix  bug
        maskBG_RT.GetComponent<Image>().enabled = false;
        mapObj.GetComponent<Camera>().enabled = false;
        yield return 0;
    }
    /// <summary>
    /// Started and stopped by name through CoroutineMgr under the key "DelayShowMapImage", so
    /// OpenMap(false) can cancel a show that is still waiting.
    /// </summary>
    IEnumerator DelayShowMapImage(float dt = 0.3f)
    {
        yield return new WaitForSeconds(dt);
        Debug.Log(" mapObj.GetCompone show");
        maskBG_RT.GetComponent<Image>().enabled = true;
        mapObj.GetComponent<Camera>().enabled = true;
        maskRT.gameObject.SetActive(true);
        maskBG_RT.gameObject.SetActive(true);
        maskPanel.SetActive(true);
    }
    void Update()
    {
        // Searches by name each frame until an object called Markers exists. Once it is found,
        // every frame raises all its materials to render queue 3300, above Unity's default
        // transparent queue of 3000.
        if (markerObj == null)
        {
            markerObj = GameObject.Find("Markers");
        }
        else
        {
            foreach (var mat in markerObj.GetComponent<Renderer>().materials)
            {
                mat.renderQueue = 3300; // topmost component
            }
        }
    }
    /// <summary>
    /// The bool argument is ignored. Re-running SwitchMap with the current size makes it pick the
    /// landscape rect values, and nothing changes while the map is closed.
    /// </summary>
    void ScreenChangeToLandscape(bool _) // auto switch small
    {
        if (open)
        {
            SwitchMap(MapSmall);
        }
    }
    void OnDestroy()
    {
        // function Unregister
        MsgCenter.UnRegisterMsg(this, "MapManager_OpenMap", OpenMap);
        MsgCenter.UnRegisterMsg(this, "MapManager_SwitchMap", SwitchMap);
        MsgCenter.UnRegisterMsg(this, "GPSRoute_ChangeVideoID", ChangeVideoID);
        MsgCenter.UnRegisterMsg(this, "GPSRoute_InitMap", InitMap);
        MsgCenter.UnRegisterMsg(this, "GPSRoute_InitScenicPoint", InitScenicPoint);

        ScreenOriginChanger.Instance.OnScreenChangeToLandscape -= ScreenChangeToLandscape;

        MapSmall = true; // fix machine state problem 20235.11.09
    }
    public void OpenMap(object o)
    {
        // o must be a boxed bool, or the cast throws InvalidCastException.
        open = (bool)o;
        if (open)
        {
            SwitchMap(true);
            CoroutineMgr.Start("DelayShowMapImage", DelayShowMapImage(delayTime));
        }
        else
        {
            // Closing first resets the layout to small, so the next OpenMap starts there. It then
            // stops a pending delayed show so the panel does not reappear after being hidden.
            SwitchMap(true);
            Debug.Log("Stop DelayShowMapImage");
            CoroutineMgr.Stop("DelayShowMapImage");
            MsgCenter.Call(this, "JoystickModule_ShowMapJoystick", true);
            mapObj.GetComponent<Camera>().enabled = false;
            maskRT.gameObject.SetActive(false);
            maskBG_RT.gameObject.SetActive(false);
            maskPanel.SetActive(false);
        }
    }
    public void SwitchMap(object o)
    {
        // small map
        MapSmall = (bool)o;

        bool IsLandscape = ScreenOriginChanger.Instance.IsLandscape; // 2020.11.05

        // Portrait uses a 1080x1920 reference resolution and landscape uses 1920x1080. The scaler
        // and uiLinkMapCamera always get the same value, and it is set before uiLinkMapCamera.Init
        // in every branch.
        if (!IsLandscape)
        {
            mapUIScaler.referenceResolution = new Vector2(1080, 1920);
            uiLinkMapCamera.referenceResolution = new Vector2(1080, 1920);

            if (MapSmall)
            {
                // The small mask takes raycasts so the mask itself can be tapped as the small
                // map's button. The large layout turns this off and shows btSmall instead.
                maskRT.GetComponent<Image>().raycastTarget = true; // big map image on ui canvas
                maskRT.anchoredPosition = new Vector2(-72.2f, 91.8f);
                maskRT.sizeDelta = new Vector2(238.4f, 233.2f);

                maskBG_RT.anchoredPosition = new Vector2(-60f, 80f);
                maskBG_RT.sizeDelta = new Vector2(263.1f, 256.7f);

                uiLinkMapCamera.Init();
                m_GPSRoute.ShowSmallMap();
                btSmall.SetActive(false);
                // Joystick messages are sent only in the portrait branches, so switching size in
                // landscape leaves the joystick state as it was.
                MsgCenter.Call(this, "JoystickModule_ShowMapJoystick", true);
            }
            else
            {
                maskRT.GetComponent<Image>().raycastTarget = false; // big map image on ui canvas
                maskRT.anchoredPosition = new Vector2(-35.6f, 38.1f);
                maskRT.sizeDelta = new Vector2(1007.3f, 610);

                maskBG_RT.anchoredPosition = new Vector2(-25.92f, 25.92f);
                maskBG_RT.sizeDelta = new Vector2(1028.16f, 633.61f);

                uiLinkMapCamera.Init();
                m_GPSRoute.ShowBigMap();
                btSmall.SetActive(true);
                MsgCenter.Call(this, "JoystickModule_ShowMapJoystick", false); // 2022 04 20 bug
            }
        }
        else
        { // landscape
            mapUIScaler.referenceResolution = new Vector2(1920, 1080);
            uiLinkMapCamera.referenceResolution = new Vector2(1920, 1080);

            if (MapSmall)
            {
                maskRT.GetComponent<Image>().raycastTarget = true; // big map image on ui canvas
                maskRT.anchoredPosition = new Vector2(-70.2f, 93.2f);
                maskRT.sizeDelta = new Vector2(238.4f, 233.2f);

                maskBG_RT.anchoredPosition = new Vector2(-60f, 80f);
                maskBG_RT.sizeDelta = new Vector2(263.1f, 256.7f);

                uiLinkMapCamera.Init();
                m_GPSRoute.ShowSmallMap();
                btSmall.SetActive(false);
            }
            else
            {
                maskRT.GetComponent<Image>().raycastTarget = false; // big map image on ui canvas
                maskRT.anchoredPosition = new Vector2(-72.2f, 93.6f);
                maskRT.sizeDelta = new Vector2(1012, 536.2f);

                maskBG_RT.anchoredPosition = new Vector2(-60f, 80f);
                maskBG_RT.sizeDelta = new Vector2(1033.44f, 562.2f);

                uiLinkMapCamera.Init();
                m_GPSRoute.ShowBigMap();
                btSmall.SetActive(true);
            }
        }
    }
    // mask button on click
    public void SmallMapClickOpen()
    {
        // Goes through MsgCenter under the key Awake registered, so the switch reaches SwitchMap
        // the same way as the other triggers.
        MapSmall = false;
        MsgCenter.Call(this, "MapManager_SwitchMap", MapSmall);
    }

    public void InitMap(object o)
    {
        m_GPSRoute.InitMap(o);
    }
    public void InitScenicPoint(object o)
    {
        m_GPSRoute.InitScenicPoint(o);
    }
    public void ChangeVideoID(object o)
    {
        m_GPSRoute.ChangeVideoID(o);
        // After the route data changes, the current size is laid out again for the present
        // orientation.
        SwitchMap(MapSmall); // call
    }
    /// <summary>
    /// These inspector buttons send the same MsgCenter messages other code uses rather than calling
    /// the handlers directly.
    /// </summary>
    [EasyEditor.Inspector]
    public void Open()
    {
        MsgCenter.Call(this, "MapManager_OpenMap", true);
    }
    [EasyEditor.Inspector]
    public void Close()
    {
        MsgCenter.Call(this, "MapManager_OpenMap", false);
    }
    [EasyEditor.Inspector]
    public void SwitchSmall()
    {
        MsgCenter.Call(this, "MapManager_SwitchMap", true);
    }
    [EasyEditor.Inspector]
    public void SwitchBig()
    {
        MsgCenter.Call(this, "MapManager_SwitchMap", false);
    }

    public void OnSwitch()
    {
        // Flips the stored size and broadcasts it, so calling this twice returns to the starting
        // size.
        MapSmall = !MapSmall;
        MsgCenter.Call(this, "MapManager_SwitchMap", MapSmall);
    }
}
