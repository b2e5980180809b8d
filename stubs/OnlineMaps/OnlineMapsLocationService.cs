// Stand-in for the Online Maps plug-in's location service (OnlineMapsLocationServiceBase, OnlineMapsLocationService): a stand-in GPS and compass the host sets.
using System;
using UnityEngine;

public abstract class OnlineMapsLocationServiceBase : MonoBehaviour
{
    protected static OnlineMapsLocationServiceBase _baseInstance;

    /// <summary>Called with (x = longitude, y = latitude) when the device location changes.</summary>
    public Action<Vector2> OnLocationChanged;
    /// <summary>Called with the heading as a fraction of a turn (0..1; 0.25 = east).</summary>
    public Action<float> OnCompassChanged;

    protected virtual void Awake() => _baseInstance = this;
    protected virtual void OnEnable() => _baseInstance = this;

    /// <summary>Not a plug-in member: the stand-in GPS reports a fix; the current service raises OnLocationChanged.</summary>
    public static void StubSetLocation(double lng, double lat)
    {
        OnlineMapsLocationServiceBase s = _baseInstance;
        if (s == null) return;
        s.OnLocationChanged?.Invoke(new Vector2((float)lng, (float)lat));
    }

    /// <summary>Not a plug-in member: the stand-in compass reports a heading in degrees; OnCompassChanged gets it / 360.</summary>
    public static void StubSetCompass(float headingDegrees)
    {
        OnlineMapsLocationServiceBase s = _baseInstance;
        if (s == null) return;
        s.OnCompassChanged?.Invoke(headingDegrees / 360f);
    }
}

public class OnlineMapsLocationService : OnlineMapsLocationServiceBase
{
    /// <summary>The service enabled last.</summary>
    public static OnlineMapsLocationService instance => _baseInstance as OnlineMapsLocationService;
}
