// Stand-in for the Online Maps plug-in's controls (OnlineMapsControlBase, OnlineMapsControlBase3D, OnlineMapsTileSetControl): screen <-> coordinates and taps on the map from the runner's Input.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class OnlineMapsControlBase : MonoBehaviour
{
    /// <summary>A press that moves less than this many pixels before release is a click.</summary>
    const float ClickPixels = 10f;

    protected static OnlineMapsControlBase _instance;
    OnlineMaps m_Map;
    bool m_Pressed, m_Dragged;
    Vector2 m_PressPos, m_LastPos;

    /// <summary>The map is shown in this camera's pixel rect; without one, on the whole screen.</summary>
    public Camera activeCamera;
    /// <summary>Whether a drag pans the map (clicks are reported either way).</summary>
    public bool allowUserControl = true;
    public bool allowZoom = true;
    /// <summary>A press over a UI element that takes raycasts (EventSystem.current) is not the map's.</summary>
    public bool notInteractUnderGUI = true;

    /// <summary>A press and release on the map, not on a clickable marker, without a drag.</summary>
    public Action OnMapClick;
    public Action OnMapPress;
    public Action OnMapRelease;

    /// <summary>The control enabled last.</summary>
    public static OnlineMapsControlBase instance => _instance;

    public OnlineMaps map
    {
        get
        {
            if (m_Map == null) m_Map = GetComponent<OnlineMaps>() ?? OnlineMaps.instance;
            return m_Map;
        }
    }

    /// <summary>Where the map is on the screen, in pixels from the bottom left.</summary>
    public Rect screenRect => activeCamera != null ? activeCamera.pixelRect : new Rect(0, 0, Screen.width, Screen.height);

    /// <summary>Not a plug-in member: the screen rect of the map's control (the whole screen when it has none).</summary>
    internal static Rect ScreenRectOf(OnlineMaps map)
    {
        OnlineMapsControlBase c = map != null ? map.GetComponent<OnlineMapsControlBase>() : null;
        if (c == null) c = _instance;
        return c != null ? c.screenRect : new Rect(0, 0, Screen.width, Screen.height);
    }

    protected virtual void Awake() => _instance = this;
    protected virtual void OnEnable() => _instance = this;

    /// <summary>Screen pixels of a point: the map's centre sits in the middle of screenRect, 256 px per tile.</summary>
    public Vector2 GetScreenPosition(double lng, double lat)
    {
        OnlineMaps m = map;
        Rect r = screenRect;
        m.GetPosition(out double clng, out double clat);
        m.CoordinatesToPixels(clng, clat, out double cx, out double cy);
        m.CoordinatesToPixels(lng, lat, out double px, out double py);
        return new Vector2((float)(r.center.x + (px - cx)), (float)(r.center.y - (py - cy)));
    }
    public Vector2 GetScreenPosition(Vector2 coords) => GetScreenPosition(coords.x, coords.y);

    /// <summary>Coordinates under a screen point; false when the point is outside the map's screen rect.</summary>
    public bool GetCoords(Vector2 screenPosition, out double lng, out double lat)
    {
        OnlineMaps m = map;
        Rect r = screenRect;
        m.GetPosition(out double clng, out double clat);
        m.CoordinatesToPixels(clng, clat, out double cx, out double cy);
        m.PixelsToCoordinates(cx + (screenPosition.x - r.center.x), cy - (screenPosition.y - r.center.y), out lng, out lat);
        return r.Contains(screenPosition);
    }
    /// <summary>Coordinates under Input.mousePosition.</summary>
    public bool GetCoords(out double lng, out double lat) => GetCoords(Input.mousePosition, out lng, out lat);

    /// <summary>
    /// Reads the runner's Input: a press inside screenRect (not over UI), drags pan (when allowUserControl),
    /// a release without a drag clicks a marker or the map.
    /// </summary>
    protected virtual void Update()
    {
        Vector2 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) && screenRect.Contains(mouse) && !IsCursorOnUIElement())
        {
            m_Pressed = true; m_Dragged = false;
            m_PressPos = m_LastPos = mouse;
            OnMapPress?.Invoke();
        }
        if (!m_Pressed) return;
        if ((mouse - m_PressPos).magnitude >= ClickPixels) m_Dragged = true;
        if (m_Dragged && allowUserControl && mouse != m_LastPos)
        {
            OnlineMaps m = map;
            m.GetPosition(out double clng, out double clat);
            m.CoordinatesToPixels(clng, clat, out double cx, out double cy);
            m.PixelsToCoordinates(cx - (mouse.x - m_LastPos.x), cy + (mouse.y - m_LastPos.y), out double lng, out double lat);
            m.SetPosition(lng, lat);
        }
        m_LastPos = mouse;
        if (Input.GetMouseButtonUp(0))
        {
            m_Pressed = false;
            OnMapRelease?.Invoke();
            if (m_Dragged) return;
            OnlineMapsMarker marker = MarkerAt(mouse);
            if (marker != null) marker.OnClick?.Invoke(marker);
            else OnMapClick?.Invoke();
        }
    }

    bool IsCursorOnUIElement() => notInteractUnderGUI && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();

    /// <summary>The top (last added) visible 2D marker with an OnClick whose picture covers the point.</summary>
    OnlineMapsMarker MarkerAt(Vector2 point)
    {
        OnlineMapsMarkerManager manager = OnlineMapsMarkerManager.instance;
        if (manager == null) return null;
        OnlineMapsMarker[] markers = manager.ToArray();
        for (int i = markers.Length - 1; i >= 0; i--)
        {
            OnlineMapsMarker mk = markers[i];
            if (mk.OnClick == null || !mk.enabled || mk.range != null && !mk.range.InRange(map.zoom)) continue;
            if (mk.GetScreenRect(this).Contains(point)) return mk;
        }
        return null;
    }
}

public abstract class OnlineMapsControlBase3D : OnlineMapsControlBase
{
    public new static OnlineMapsControlBase3D instance => _instance as OnlineMapsControlBase3D;
}

/// <summary>The tileset control (the map as a 3D mesh seen by a camera).</summary>
public class OnlineMapsTileSetControl : OnlineMapsControlBase3D
{
    public new static OnlineMapsTileSetControl instance => _instance as OnlineMapsTileSetControl;
}
