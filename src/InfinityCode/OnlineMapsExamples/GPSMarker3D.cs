using UnityEngine;

/// <summary>
/// This example shows how to trace the player GPS position on the map.
/// </summary>
namespace InfinityCode.OnlineMapsExamples
{
    [AddComponentMenu("Infinity Code/Online Maps/AMap/GPSMarker3D")]
    public class GPSMarker3D : MonoBehaviour
    {
        public GameObject prefab;                                // Prefab for Marker.

        private OnlineMapsMarker3D locationMarker;               // Link to marker.

        void Start()
        {
            // Instance of control
            OnlineMapsControlBase3D ctrl = OnlineMapsControlBase3D.instance;

            // It should be used only for 3D texture or a 3D tileset.
            if (ctrl == null)
            {
                // Returning here leaves locationMarker null, and no handlers are subscribed.
                Debug.LogError("You must use the 3D control (Texture or Tileset).");
                return;
            }

            // Set the position and rotation of the Prefab
            locationMarker = OnlineMapsMarker3DManager.CreateItem(Vector2.zero, prefab);

            // Hide the marker.
            // If you have not determined the GPS location, then there is no point in doing visible object.
            locationMarker.enabled = false;
            
            //  We get the source of location information.
            OnlineMapsLocationService s = OnlineMapsLocationService.instance;

            // If the source is not found then it displays an error.
            if (s == null)
            {
                Debug.LogError("Location Service not found.\nAdd Location Service Component (Component / Infinity Code / Online Maps / Plugins / Location Service).");
                return;
            }

            // Subscribe to the events.
            s.OnLocationChanged += OnLocationChanged;
            // Compass updates may arrive before any location, while the marker is still hidden.
            s.OnCompassChanged += OnCompassChanged;
            OnlineMaps.instance.OnChangeZoom += OnChangeZoom;
        }

        private void OnChangeZoom()
        {
        }

        /// <summary>
        /// Occurs when rotate compass.
        /// </summary>
        /// <param name="angle">Angle in degrees.</param>
        private void OnCompassChanged(float angle)
        {
            Transform markerTransform = locationMarker.transform;
            // The compass value is scaled by 360, so 0.25 gives a 90 degree yaw.
            if (markerTransform != null) markerTransform.rotation = Quaternion.Euler(0f, angle * 360, 0f);
        }

        /// <summary>
        /// Occurs when GPS position has been changed.
        /// </summary>
        /// <param name="position">Longitude and Latitude</param>
        private void OnLocationChanged(Vector2 position)
        {
            // Set new position for marker.
            locationMarker.position = position;

            // If the marker was hidden, then we show it.
            if (!locationMarker.enabled) locationMarker.enabled = true;
        }
    }
}
