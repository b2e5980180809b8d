/*
 * Routes one ETCJoystick's touch and move events to the rest of the UI and keeps static flags that
 * other code reads. Awake publishes the component as Instance before creating
 * AreaClickForUISwitchModule, whose Register subscribes to OnSecondClick, OnClickArea and
 * OnBeginMove through that Instance. Update tracks the primary press to switch the stick off over
 * the map panel and to reset moving, so OnTouchUp can report a press without movement as
 * OnClickArea. moveEnd is cleared on move start and set again 0.1 seconds after move end. The
 * static angle helpers turn a stick vector into degrees.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using RENVARIX.Module;
using RENVARIX.UI;

public class JoystickManager : MonoBehaviour
{
    public RectTransform area;
    private UIPlayTween upt;
    public RectTransform arrow;


    /// <summary>
    /// Static; set on each primary press to whether the pointer is over the map panel, and reset in
    /// OnDestroy.
    /// </summary>
    public static bool inUIRect;

    public static JoystickManager Instance;

    public bool useMovingVisible;
    CanvasGroup cgroup;
    float angle;
    bool moving;
    ETCJoystick joy;
    public event Action OnClickArea;
    public event Action OnSecondClick;
    public event Action OnBeginMove;

    public GameObject objMapJoystick;


    AutoLockJoystickComponent autoLockJoystickComponent;

    public ETCJoystick joystick
    {
        get
        {
            if (joy == null)
            {
                joy = GetComponentInChildren<ETCJoystick>();
            }
            return joy;
        }
    }

    RectTransform panel;

    void Awake()
    {
        // Assigned before the module is created; AreaClickForUISwitchModule.Register subscribes
        // through JoystickManager.Instance and needs it set.
        Instance = this;
        ModuleMgr.Instance.CreateModule("AreaClickForUISwitchModule");
        autoLockJoystickComponent = GetComponentInChildren<AutoLockJoystickComponent>();
    }


    /// <summary>
    /// Only a switch to landscape is acted on; a switch back leaves the map joystick as it is.
    /// </summary>
    void OnScreenChangeToLandscape(bool isLandscape)
    {
        if (isLandscape)
        {
            ShowMapJoystick(true);
        }
    }
    void ShowMapJoystick(object o)
    {
        bool show = (bool)o;
        objMapJoystick.SetActive(show);
    }

    private void Start()
    {
        MsgCenter.RegisterMsg(this, "JoystickModule_ShowMapJoystick", ShowMapJoystick);
        joystick.onTouchStart.AddListener(this.OnTouchStart);
        joystick.onMoveStart.AddListener(this.OnMoveStart);
        joystick.onMove.AddListener(this.OnMove);
        joystick.onMoveEnd.AddListener(this.OnMoveEnd);
        joystick.onTouchUp.AddListener(this.OnTouchUp);
        if (arrow != null)
            upt = arrow.GetComponent<UIPlayTween>();
        if (useMovingVisible)
        {
            // OnMove and OnMoveEnd show and hide the stick through a CanvasGroup on this object.
            cgroup = GetComponent<CanvasGroup>();
            if (cgroup == null)
                cgroup = gameObject.AddComponent<CanvasGroup>();
        }
        ScreenOriginChanger.Instance.OnScreenChangeToLandscape += OnScreenChangeToLandscape;
    }

    private void OnDestroy()
    {
        MsgCenter.UnRegisterMsg(this, "JoystickModule_ShowMapJoystick", ShowMapJoystick);
        ModuleMgr.Instance.ReleaseModule("AreaClickForUISwitchModule");
        //RemoveEvent
        joystick.onTouchStart.RemoveAllListeners();
        joystick.onMoveStart.RemoveAllListeners();
        joystick.onMove.RemoveAllListeners();
        joystick.onMoveEnd.RemoveAllListeners();
        joystick.onTouchUp.RemoveAllListeners();

        Debug.Log("UI:<color=red>摇杆销毁</color>");
        moveEnd = true;
        Instance = null;
        ScreenOriginChanger.Instance.OnScreenChangeToLandscape -= OnScreenChangeToLandscape;
        OnBeginMove = null;
        OnClickArea = null;
        OnSecondClick = null;
        inUIRect = false;
    }

    void OnTouchStart()
    {
    }
    void OnTouchUp()
    {
        // moving is reset on each primary press in Update and set by the first OnMove, so only a
        // press with no stick movement counts as a click.
        if (!moving)
        {
            if (OnClickArea != null)
                OnClickArea();
        }
    }

    private RectTransform uiPanel
    {
        get
        {
            // The panel is cached only once found, so until a UILinkMapCamera exists every access
            // repeats the scene search.
            if (panel == null)
            {
                UILinkMapCamera m_panel = FindObjectOfType<UILinkMapCamera>();
                if (m_panel != null)
                {
                    panel = m_panel.GetComponent<RectTransform>();
                }
            }
            return panel;
        }
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            inUIRect = MouseRayClicker2D.IsMouseOnUI(uiPanel);
            // A press on the map panel disables the stick for that press; the release re-enables
            // it.
            joystick.enabled = !inUIRect;
            moving = false;
        }
        if (Input.GetMouseButtonUp(0))
        {
            joystick.enabled = true;
        }
        if (Input.touchCount >= 2)
        {
            // Fires when the second touch lifts while at least two touches are present; a
            // single-finger release never reaches this.
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                if (OnSecondClick != null)
                {
                    OnSecondClick();
                }
            }
        }

        if (autoLockJoystickComponent.Locked)
        {
            MsgCenter.Call(this, "TLController_CheckAutoSwitchVideo");
        }
    }

    void OnMoveStart()
    {
        if (upt != null)
            upt.Play(true);
        moveEnd = false;
    }

    void OnMove(Vector2 v2)
    {
        if (!moving)
        {
            if (useMovingVisible)
            {
                cgroup.alpha = 1;
            }
            moving = true;
            if (OnBeginMove != null)
                OnBeginMove();
        }

        angle = CalAngleT(v2);
        if (arrow != null)
            arrow.localEulerAngles = new Vector3(0, 0, -angle);
    }

    void OnMoveEnd()
    {
        if (upt != null)
            upt.Play(false);
        if (useMovingVisible)
        {
            cgroup.alpha = 0;
        }
        // moveEnd stays false for 0.1 seconds after release, so a touch-up arriving right after a
        // move fails the moveEnd check in AreaClickForUISwitchModule.OnClickArea.
        Invoke("OnDelayMoveEnd", 0.1f);
    }

    void OnDelayMoveEnd()
    {
        moveEnd = true;
    }

    public static bool moveEnd = true;


    #region 计算角度函数
    /// <summary>
    /// Maps each axis from -1..1 to 0..180 and picks a range by quadrant; for example, (0.5, -0.5)
    /// gives X 135 and Y 45 and returns 180 + 45 = 225. When Y is below 90 and X is exactly 90, X
    /// is returned.
    /// </summary>
    public static float CalculaAngle(float _joyPositionX, float _joyPositionY)
    {
        float X = _joyPositionX * 90 + 90;
        float Y = _joyPositionY * 90 + 90;

        if (Y < 90)
        {
            if (X < 90)
            {
                return 270 + Y;
            }
            else if (X > 90)
            {
                return 180 + (90 - Y);
            }
        }

        return X;
    }

    /// <summary>
    /// Yields the same clockwise-from-up angle as CalAngleT from separate coordinates; for example,
    /// (-1, -1) normalizes to about (-0.707, -0.707), Acos gives 135, and 135 - 270 = -135.
    /// </summary>
    public static float CalAngle(float x, float y)
    {
        //从 摇杆 或触控板 的 坐标x和y  得到一个归一化的坐标v2（从 -1，-1 到 1，1）这样使得v2到圆心的距离r = sqrt（x*x+y*y）=1
        Vector2 v2 = new Vector2(x, y).normalized;

        float c = 0;


        //对于Asin函数，输入范围是-1至1（实际方向量绝对值不会大于1）

        //再想象以下单位圆，考虑第一象限和第二象限的点的角度可以在本段代码
        if (y >= 0)
        {
            c = Mathf.Asin(v2.x);
            c = c * 180 / Mathf.PI;// 基于角度制得到-180 到180的度数
        }
        else
        {
            if (x >= 0)
            {
                c = Mathf.Acos(v2.x);
                c = c * 180 / Mathf.PI;
                c += 90;
            }
            else
            {
                c = Mathf.Acos(v2.x);
                c = c * 180 / Mathf.PI;
                c -= 270;
            }
        }

        return c;

    }

    /// <summary>
    /// Returns degrees clockwise from straight up: (0, 1) gives 0, (1, 0) gives 90, (1, -1) gives
    /// 45 + 90 = 135, (0, -1) gives 180, and (-1, -1) gives -45 - 90 = -135. A zero vector
    /// normalizes to zero and gives 0.
    /// </summary>
    public static float CalAngleT(Vector2 v)
    {
        Vector2 v2 = v.normalized;

        float c = 0;

        if (v2.y >= 0)
        {
            c = Mathf.Asin(v2.x);
            c = c * 180 / Mathf.PI;// 基于角度制得到-180 到180的度数

        }
        else
        {
            if (v2.x >= 0)
            {
                c = Mathf.Asin(Mathf.Abs(v2.y));
                c = c * 180 / Mathf.PI;// 基于角度制得到-180 到180的度数
                c += 90;

            }
            else
            {
                c = Mathf.Asin(v2.y);
                c = c * 180 / Mathf.PI;// 基于角度制得到-180 到180的度数
                c -= 90;
            }

        }
        return c;
    }
    #endregion
}
