// Stand-in for the Online Maps plug-in's markers (OnlineMapsMarkerBase, OnlineMapsMarker, OnlineMapsMarker3D): position, label, data and click handler; 3D markers keep their instantiated object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item kept by an OnlineMapsInteractiveElementManager.</summary>
public interface IOnlineMapsInteractiveElement
{
    /// <summary>Frees what the item put in the scene (when it is removed from its manager).</summary>
    void DestroyInstance();
}

public enum OnlineMapsAlign { BottomLeft, Bottom }

public abstract class OnlineMapsMarkerBase : IOnlineMapsInteractiveElement
{
    protected double longitude, latitude;
    bool m_Enabled = true;
    readonly Dictionary<string, object> m_CustomFields = new Dictionary<string, object>();

    /// <summary>Called with the marker when it is tapped (a field, so that it can also be invoked directly).</summary>
    public Action<OnlineMapsMarkerBase> OnClick;
    public Action<OnlineMapsMarkerBase> OnPositionChanged;
    public Action<OnlineMapsMarkerBase> OnEnabledChange;
    public string label;
    public float scale = 1f;
    /// <summary>Zooms at which the marker shows.</summary>
    public OnlineMapsRange range = new OnlineMapsRange(OnlineMaps.MINZOOM, OnlineMaps.MAXZOOM);

    /// <summary>(x = longitude, y = latitude).</summary>
    public virtual Vector2 position
    {
        get => new Vector2((float)longitude, (float)latitude);
        set => SetPosition(value.x, value.y);
    }

    public virtual bool enabled
    {
        get => m_Enabled;
        set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChange?.Invoke(this); }
    }

    /// <summary>Custom fields by name (null when not set).</summary>
    public object this[string key]
    {
        get => m_CustomFields.TryGetValue(key, out object v) ? v : null;
        set => m_CustomFields[key] = value;
    }

    public void GetPosition(out double lng, out double lat) { lng = longitude; lat = latitude; }
    public virtual void SetPosition(double lng, double lat)
    {
        if (lng == longitude && lat == latitude) return;
        longitude = lng; latitude = lat;
        OnPositionChanged?.Invoke(this);
    }

    public virtual void DestroyInstance() { }
    public override string ToString() => GetType().Name + " " + label + " (" + longitude + ", " + latitude + ")";
}

/// <summary>A flat marker: a picture drawn on the map, its bottom centre at the position by default.</summary>
public class OnlineMapsMarker : OnlineMapsMarkerBase
{
    /// <summary>Picture size used when the marker has no texture.</summary>
    const int DefaultSize = 32;

    public Texture2D texture;
    public OnlineMapsAlign align = OnlineMapsAlign.Bottom;

    public int width => (int)((texture != null ? texture.width : DefaultSize) * scale);
    public int height => (int)((texture != null ? texture.height : DefaultSize) * scale);

    /// <summary>Where the picture is on the screen, from the control's projection and align.</summary>
    public Rect GetScreenRect(OnlineMapsControlBase control)
    {
        Vector2 p = control.GetScreenPosition(longitude, latitude);
        float w = width, h = height;
        int a = (int)align;
        float x = p.x - (a % 3) * w / 2f;   // left, centre, right column
        float y = p.y - (a / 3) * h / 2f;     // bottom, middle, top row (screen y grows upwards)
        return new Rect(x, y, w, h);
    }
}

/// <summary>A marker shown as a copy of a prefab (instance).</summary>
public class OnlineMapsMarker3D : OnlineMapsMarkerBase
{
    Quaternion m_Rotation = Quaternion.identity;

    public GameObject prefab;
    /// <summary>The prefab's copy in the scene.</summary>
    public GameObject instance;

    public Transform transform => instance != null ? instance.transform : null;

    /// <summary>Kept here and applied to the instance.</summary>
    public Quaternion rotation
    {
        get => m_Rotation;
        set { m_Rotation = value; if (instance != null) instance.transform.rotation = value; }
    }

    /// <summary>Shows or hides the instance.</summary>
    public override bool enabled
    {
        get => base.enabled;
        set { base.enabled = value; if (instance != null) instance.SetActive(value); }
    }

    public OnlineMapsMarker3D() { }
    public OnlineMapsMarker3D(GameObject prefab) { this.prefab = prefab; }

    /// <summary>Instantiates the prefab (an empty object when there is none) under the parent, scaled by scale.</summary>
    public void Init(Transform parent)
    {
        if (instance != null) return;
        instance = prefab != null ? UnityEngine.Object.Instantiate(prefab, parent) : new GameObject("Marker3D");
        if (prefab == null && parent != null) instance.transform.SetParent(parent, false);
        instance.transform.localScale = Vector3.one * scale;
        instance.transform.rotation = m_Rotation;
        instance.SetActive(enabled);
    }

    public override void DestroyInstance()
    {
        if (instance != null) UnityEngine.Object.Destroy(instance);
        instance = null;
    }
}
