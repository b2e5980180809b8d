/*
 * Turns a near-full upward push of the joystick plus a long upward drag into a lock that persists
 * after release. OnMove sets canShowArrow and shows the hint, OnDrag on this object arms canLock,
 * and OnMoveEnd turns an armed gesture into Locked. The Locked setter swaps the images, lets the
 * unlock area take raycasts and raises OnLock or OnUnLock. A drag on that area or the
 * AutoLockJoystickComponent_UnLock message unlocks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class AutoLockJoystickComponent : MonoBehaviour, IDragHandler
{

    private bool canShowArrow = false;
    private bool canLock = false;
    /// <summary>
    /// Scale from originJoy's anchored position to mapToSelfJoy's: with 0.4, an offset of (100, 50)
    /// becomes (40, 20).
    /// </summary>
    public float mapRadiusFactor = 0.4f;

    public Transform animationObj;
    public GameObject[] arrowLockButton;

    public RectTransform originJoy;
    public RectTransform mapToSelfJoy;
    public RectTransform arrowPivot;
    public CanvasGroup ImageLockVisible;
    public UIPlayTween upt;

    public ETCJoystick joystick;

    public Image unLockControlImgArea;
    public GameObject lockedImg;

    private bool locked = false;
    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            // Only a real change touches the visuals and raises an event, so setting the same
            // value twice fires nothing.
            if (locked != value)
            {
                locked = value;
                if (lockedImg)
                {
                    lockedImg.SetActive(locked);
                }
                if (unLockControlImgArea)
                {
                    // The unlock area takes raycasts only while locked, so the drag handler added
                    // in Start can only act to unlock.
                    unLockControlImgArea.raycastTarget = locked;
                }

                if (locked)
                {
                    if (OnLock != null)
                        OnLock();
                }
                else
                {
                    if (OnUnLock != null)
                        OnUnLock();
                }
            }
        }
    }
    /// <summary>
    /// Upward distance in screen pixels from the press point that a drag must exceed to arm the
    /// lock.
    /// </summary>
    public float canLockDisatance = 385;
    public event Action OnLock;
    public event Action OnUnLock;

    void RePlayAni()
    {
        var animators = animationObj.GetComponentsInChildren<Animator>();
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].playbackTime = 0;
            animators[i].Play("default");
        }
    }

    // Use this for initialization
    void Start()
    {
        MsgCenter.RegisterMsg(this, "AutoLockJoystickComponent_UnLock", UnLock);
        joystick.onMoveStart.AddListener(OnMoveStart);
        joystick.onMove.AddListener(OnMove);
        joystick.onMoveEnd.AddListener(OnMoveEnd);
        UEventListener.Get(unLockControlImgArea.gameObject).onDrag = (go, eventData) =>
        {
            Locked = false;
        };
    }

    void UnLock(object obj)
    {
        Locked = false;
    }

    float angle;



    #region 按钮样式切换
    void SetArrowLockButton_ToLockState(bool llock)
    {
        arrowLockButton[0].SetActive(!llock);
        arrowLockButton[1].SetActive(llock);
    }
    #endregion
    #region 摇杆事件
    void OnMoveStart()
    {
        if (!Locked)
        {
            if (upt != null)
            {
                upt.Play(true);
            }
        }
    }
    void OnMove(Vector2 v2)
    {
        angle = JoystickManager.CalAngleT(v2);
        // A sqrMagnitude over 0.9 means a push of about 0.95 or more, and CalAngleT gives 0 for
        // straight up, so only a near-full push within 25 degrees either side of up counts.
        if (v2.sqrMagnitude > 0.9f && angle < 25 && angle > -25)
        {
            canShowArrow = true;
        }
        else
        {
            canShowArrow = false;
        }
        if (canShowArrow && !Locked)
        {
            ImageLockVisible.alpha = 1;
        }
        else
        {
            ImageLockVisible.alpha = 0;
        }
        if (!Locked && mapToSelfJoy!=null&& originJoy!=null)
        {
            mapToSelfJoy.anchoredPosition = originJoy.anchoredPosition * mapRadiusFactor;
        }
        if (arrowPivot!=null)
        {
            // CalAngleT measures clockwise while a positive z rotation turns counter-clockwise in
            // Unity, so the sign is flipped to make the pivot follow the stick.
            arrowPivot.localEulerAngles = new Vector3(0, 0, -angle);
        }
    }
    void OnMoveEnd()
    {
        if (upt != null)
        {
            upt.Play(false);
        }
        if(mapToSelfJoy != null)
            mapToSelfJoy.anchoredPosition = Vector2.zero;
        ImageLockVisible.alpha = 0;
        // Releasing the stick while armed is what locks; canLock is cleared so the next gesture
        // must arm again.
        if (canLock)
        {
            
            Locked = true;
            canLock = false;
        }
    }
    #endregion

    void OnDestroy()
    {
        OnLock = null;
        OnUnLock = null;
        MsgCenter.UnRegisterMsg(this, "AutoLockJoystickComponent_UnLock", UnLock);
    }

    #region 锁定
    public void OnDrag(PointerEventData eventData)
    {
        if (canShowArrow)
        {
            var arrowVector = eventData.position - eventData.pressPosition;
            if (arrowVector.y > canLockDisatance)
            {
                canLock = true;
            }
            else
            {
                canLock = false;
            }
        }
        else
        {
            canLock = false;
        }
        if (canLock)
        {
            SetArrowLockButton_ToLockState(true);
        }
        else
        {
            SetArrowLockButton_ToLockState(false);
        }
    }
    #endregion

}
