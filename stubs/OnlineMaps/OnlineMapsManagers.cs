// Stand-in for the Online Maps plug-in's item managers (OnlineMapsInteractiveElementManager, OnlineMapsMarkerManager, OnlineMapsMarker3DManager, OnlineMapsDrawingElementManager): components on the map that keep item lists.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class OnlineMapsInteractiveElementManager<T, U> : MonoBehaviour, IEnumerable<U>
    where T : OnlineMapsInteractiveElementManager<T, U>
    where U : class, IOnlineMapsInteractiveElement
{
    protected static T _instance;

    /// <summary>The items, in the order they were added (drawn in that order).</summary>
    public List<U> items = new List<U>();

    /// <summary>The manager on the current map (added to the map object when missing).</summary>
    public static T instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<T>();
            if (_instance == null && OnlineMaps.instance != null) _instance = OnlineMaps.instance.gameObject.AddComponent<T>();
            return _instance;
        }
    }

    public static int CountItems => instance != null ? instance.items.Count : 0;

    public static U AddItem(U item) => instance.Add(item);
    public static void RemoveAllItems(bool dispose = true) { if (instance != null) instance.RemoveAll(dispose); }

    public U Add(U item)
    {
        items.Add(item);
        return item;
    }
    public void RemoveAll(bool dispose = true)
    {
        U[] all = items.ToArray();
        items.Clear();
        if (dispose) foreach (U item in all) item.DestroyInstance();
    }
    public U[] ToArray() => items.ToArray();
    public IEnumerator<U> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected virtual void Awake() => _instance = (T)this;
    protected virtual void OnEnable() => _instance = (T)this;
}

public class OnlineMapsMarkerManager : OnlineMapsInteractiveElementManager<OnlineMapsMarkerManager, OnlineMapsMarker>
{
    public Texture2D defaultTexture;
    public OnlineMapsAlign defaultAlign = OnlineMapsAlign.Bottom;

    public static OnlineMapsMarker CreateItem(Vector2 location, Texture2D texture, string label = "") => instance.Create(location.x, location.y, texture, label);
    public static OnlineMapsMarker CreateItem(double longitude, double latitude, string label = "") => instance.Create(longitude, latitude, null, label);

    /// <summary>A marker with the texture (the default texture when null), added to the list.</summary>
    public OnlineMapsMarker Create(double longitude, double latitude, Texture2D texture = null, string label = "")
    {
        var marker = new OnlineMapsMarker { texture = texture != null ? texture : defaultTexture, align = defaultAlign, label = label };
        marker.SetPosition(longitude, latitude);
        return Add(marker);
    }
}

public class OnlineMapsMarker3DManager : OnlineMapsInteractiveElementManager<OnlineMapsMarker3DManager, OnlineMapsMarker3D>
{
    public static OnlineMapsMarker3D CreateItem(Vector2 location, GameObject prefab) => instance.Create(location.x, location.y, prefab, 1f);
    public static OnlineMapsMarker3D CreateItem(Vector2 location, GameObject prefab, float scale) => instance.Create(location.x, location.y, prefab, scale);

    /// <summary>A marker whose instance is a copy of the prefab under the map object, scaled by scale.</summary>
    public OnlineMapsMarker3D Create(double longitude, double latitude, GameObject prefab, float scale = 1f)
    {
        var marker = new OnlineMapsMarker3D(prefab) { scale = scale };
        marker.SetPosition(longitude, latitude);
        marker.Init(transform);
        return Add(marker);
    }
}

public class OnlineMapsDrawingElementManager : OnlineMapsInteractiveElementManager<OnlineMapsDrawingElementManager, OnlineMapsDrawingElement> { }
