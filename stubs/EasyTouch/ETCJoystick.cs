// Stand-in for EasyTouch Controls' joystick (ETCJoystick, ETCAxis): no touch area; the host moves it with StubMove/StubRelease and it raises ETC's events.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ETCAxis
{
    public string name;
    /// <summary>-1..1 while the stick is held, 0 otherwise.</summary>
    public float axisValue;
    public ETCAxis(string axisName) { name = axisName; }
}

public class ETCJoystick : MonoBehaviour
{
    [Serializable] public class OnMoveStartHandler : UnityEvent { }
    [Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }
    [Serializable] public class OnMoveEndHandler : UnityEvent { }
    [Serializable] public class OnTouchStartHandler : UnityEvent { }
    [Serializable] public class OnTouchUpHandler : UnityEvent { }

    public OnMoveStartHandler onMoveStart = new OnMoveStartHandler();
    /// <summary>The stick's axes (x, y each -1..1), once per frame while it is held off centre.</summary>
    public OnMoveHandler onMove = new OnMoveHandler();
    public OnMoveEndHandler onMoveEnd = new OnMoveEndHandler();
    public OnTouchStartHandler onTouchStart = new OnTouchStartHandler();
    public OnTouchUpHandler onTouchUp = new OnTouchUpHandler();

    public ETCAxis axisX = new ETCAxis("Horizontal");
    public ETCAxis axisY = new ETCAxis("Vertical");
    /// <summary>When false the stick ignores input.</summary>
    public bool activated = true;

    bool m_Touched, m_Moving;
    Vector2 m_Axis;
    int m_LastMoveFrame = -1;

    /// <summary>
    /// Not an ETC member: the host holds the stick at axis (clamped to length 1). While the stick is
    /// active and enabled: the first call raises onTouchStart, then onMoveStart once the axis is off centre;
    /// onMove(axis) is raised now and then once each frame until StubRelease.
    /// </summary>
    public void StubMove(Vector2 axis)
    {
        if (!activated || !isActiveAndEnabled) return;
        m_Axis = Vector2.ClampMagnitude(axis, 1f);
        axisX.axisValue = m_Axis.x;
        axisY.axisValue = m_Axis.y;
        if (!m_Touched) { m_Touched = true; onTouchStart.Invoke(); }
        if (!m_Moving && m_Axis != Vector2.zero) { m_Moving = true; onMoveStart.Invoke(); }
        if (m_Moving) RaiseMove();
    }

    /// <summary>Not an ETC member: the host lets go; raises onMoveEnd (if it moved) before onTouchUp.</summary>
    public void StubRelease()
    {
        if (!m_Touched) return;
        bool moved = m_Moving;
        m_Touched = m_Moving = false;
        m_Axis = Vector2.zero;
        axisX.axisValue = axisY.axisValue = 0f;
        if (moved) onMoveEnd.Invoke();
        onTouchUp.Invoke();
    }

    bool m_Tapped;

    void Update()
    {
        // A screen press (StubEngine.Tap/Press) while the stick is free touches the stick's area without moving it.
        if (Input.GetMouseButtonDown(0) && !m_Touched && activated) { m_Touched = m_Tapped = true; onTouchStart.Invoke(); }
        else if (Input.GetMouseButtonUp(0) && m_Tapped) { m_Tapped = false; StubRelease(); }
        if (m_Moving && activated && m_LastMoveFrame != Time.frameCount) RaiseMove();
    }

    void RaiseMove()
    {
        m_LastMoveFrame = Time.frameCount;
        onMove.Invoke(m_Axis);
    }
}
