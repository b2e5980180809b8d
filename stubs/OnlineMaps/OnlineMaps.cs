// Stand-in for the Online Maps plug-in's map component (OnlineMaps) and OnlineMapsRange: centre (lng, lat) and zoom with Web-Mercator tiles; no tiles are downloaded or drawn.
using System;
using UnityEngine;

public class OnlineMaps : MonoBehaviour
{
    public const int MINZOOM = 1;
    public const int MAXZOOM = 20;
    /// <summary>Latitude limit of the Web-Mercator square.</summary>
    public const double MAXLATITUDE = 85.05112878;

    static OnlineMaps _instance;
    static readonly OnlineMapsProjection s_Projection = new OnlineMapsProjectionSphericalMercator();

    double m_Lng, m_Lat;
    float m_Zoom = 3f;
    OnlineMapsRange m_ZoomRange = new OnlineMapsRange(MINZOOM, MAXZOOM);

    /// <summary>Called when the centre changes.</summary>
    public Action OnChangePosition;
    /// <summary>Called when the zoom changes.</summary>
    public Action OnChangeZoom;
    /// <summary>Called by Redraw.</summary>
    public Action OnMapUpdated;

    /// <summary>The map enabled last (null when it is destroyed).</summary>
    public static OnlineMaps instance => _instance;

    public OnlineMapsProjection projection => s_Projection;

    /// <summary>Centre as (x = longitude, y = latitude).</summary>
    public Vector2 position
    {
        get => new Vector2((float)m_Lng, (float)m_Lat);
        set => SetPosition(value.x, value.y);
    }

    /// <summary>Whole zoom level, 1..20 within zoomRange.</summary>
    public int zoom { get => (int)m_Zoom; set => floatZoom = value; }

    public float floatZoom
    {
        get => m_Zoom;
        set
        {
            float z = Mathf.Clamp(value, MINZOOM, MAXZOOM);
            if (m_ZoomRange != null) z = m_ZoomRange.CheckAndFix(z);
            if (Math.Abs(z - m_Zoom) < 1e-6f) return;
            m_Zoom = z;
            OnChangeZoom?.Invoke();
        }
    }

    /// <summary>Limits the zoom; the current zoom is brought inside.</summary>
    public OnlineMapsRange zoomRange
    {
        get => m_ZoomRange;
        set { m_ZoomRange = value; floatZoom = m_Zoom; }
    }

    protected virtual void Awake()
    {
        _instance = this;
        // The plug-in keeps its managers on the map object.
        if (GetComponent<OnlineMapsMarkerManager>() == null) gameObject.AddComponent<OnlineMapsMarkerManager>();
        if (GetComponent<OnlineMapsMarker3DManager>() == null) gameObject.AddComponent<OnlineMapsMarker3DManager>();
        if (GetComponent<OnlineMapsDrawingElementManager>() == null) gameObject.AddComponent<OnlineMapsDrawingElementManager>();
    }
    protected virtual void OnEnable() => _instance = this;

    /// <summary>Longitude wraps to -180..180, latitude is clamped to the Mercator square.</summary>
    public void SetPosition(double lng, double lat)
    {
        while (lng > 180) lng -= 360;
        while (lng < -180) lng += 360;
        lat = Math.Max(-MAXLATITUDE, Math.Min(MAXLATITUDE, lat));
        if (lng == m_Lng && lat == m_Lat) return;
        m_Lng = lng; m_Lat = lat;
        OnChangePosition?.Invoke();
    }
    public void GetPosition(out double lng, out double lat) { lng = m_Lng; lat = m_Lat; }

    /// <summary>Nothing is drawn; raises OnMapUpdated.</summary>
    public void Redraw() => OnMapUpdated?.Invoke();

    /// <summary>Pixel coordinates of a point at the current (float) zoom, 256 px per tile.</summary>
    internal void CoordinatesToPixels(double lng, double lat, out double px, out double py)
    {
        projection.CoordinatesToTile(lng, lat, 0, out px, out py);
        double scale = OnlineMapsUtils.tileSize * Math.Pow(2, m_Zoom);
        px *= scale; py *= scale;
    }
    internal void PixelsToCoordinates(double px, double py, out double lng, out double lat)
    {
        double scale = OnlineMapsUtils.tileSize * Math.Pow(2, m_Zoom);
        projection.TileToCoordinates(px / scale, py / scale, 0, out lng, out lat);
    }
}

/// <summary>A range of values (zoom limits); min/max must lie within minLimit/maxLimit.</summary>
[Serializable]
public class OnlineMapsRange
{
    public float min;
    public float max;
    public float minLimit;
    public float maxLimit;

    public OnlineMapsRange(float min, float max) : this(min, max, OnlineMaps.MINZOOM, OnlineMaps.MAXZOOM) { }
    public OnlineMapsRange(float min, float max, float minLimit, float maxLimit)
    {
        this.minLimit = minLimit; this.maxLimit = maxLimit;
        this.min = Mathf.Clamp(min, minLimit, maxLimit);
        this.max = Mathf.Clamp(max, this.min, maxLimit);
    }

    public float CheckAndFix(float value) => Mathf.Clamp(value, min, max);
    public bool InRange(float value) => value >= min && value <= max;
    public override string ToString() => "Min: " + min + ", Max: " + max;
}
