using UnityEngine;

/// <summary>
/// This example shows how to trace the player GPS position on the map.
/// </summary>
namespace InfinityCode.OnlineMapsExamples
{
    [AddComponentMenu("Infinity Code/Online Maps/AMap/GPSMarker")]
    public class GPSMarker : MonoBehaviour
    {
        private OnlineMapsMarker playerMarker;
        public Texture2D player;

        void Start()
        {
            // Creates a marker and save it to a variable playerMarker.
            playerMarker = OnlineMapsMarkerManager.CreateItem(new Vector2(0,0), player, "Player");
            // The marker sits at (0, 0) until the first location update. Without a location
            // service it stays there.
            playerMarker.scale = 0.2f;

            // We get the source of location information.
            OnlineMapsLocationService service = OnlineMapsLocationService.instance;

            // If the source is not found then it displays an error.
            if (service == null)
            {
                Debug.LogError("Location Service not found.\nAdd Location Service Component (Component / Infinity Code / Online Maps / Plugins / Location Service).");
                return;
            }

            // Subscribe to the event OnLocationChanged.
            service.OnLocationChanged += OnLocationChanged; 
        }

        /// <summary>
        /// Calls when changes position.
        /// </summary>
        private void OnLocationChanged(Vector2 position)
        {
            playerMarker.position = position; // Set the position of marker
            OnlineMaps.instance.Redraw();     // Redraw the tileset
            // Every location update recenters the map on the player.
            LocateMarker.FocusToMarker(playerMarker);
        }
    }
}
