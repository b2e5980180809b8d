/*
 * Runs a keyword search limited to a city and shows the results. GoFind passes the two input
 * fields to Find, which clears the markers and sends the request. OnComplete runs when the reply
 * arrives: it adds a named marker for each result and records the points in line. It recenters
 * through LocateMarker if one sits on the same object, then draws a green line through the points
 * in result order.
 */
using System.Collections.Generic;
using InfinityCode.OnlineMapsExamples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This example shows how to use the AMap Search API.
/// 
/// Documentation: https://lbs.amap.com/api/webservice/guide/api/search/#text
/// </summary>
namespace InfinityCode.OnlineMapsExamples
{
    [AddComponentMenu("Infinity Code/Online Maps/AMap/AMapSearch")]
    public class AMapSearch : MonoBehaviour
    {
        public string key;
        public InputField location;
        public InputField city;
        public List<Vector2> line = new List<Vector2>();

        void Start()
        {
        }

        public void GoFind()
        {
            Find(location.text, city.text);
        }

        /// <summary>
        /// 添加点
        /// </summary>
        /// <param name="_keywords"></param>
        /// <param name="_city"></param>
        public void Find(string _keywords, string _city)
        {
            // Only markers are removed here; lines drawn after earlier replies stay on the map.
            OnlineMapsInteractiveElementManager<OnlineMapsMarkerManager, OnlineMapsMarker>.RemoveAllItems();

            OnlineMapsAMapSearch.TextParams textParams = new OnlineMapsAMapSearch.TextParams(key);
            textParams.keywords = _keywords;
            textParams.city = _city;
            OnlineMapsAMapSearch.Find(textParams).OnComplete += OnComplete;
        }

        private void OnComplete(string response)
        {
            Debug.Log(response);
            OnlineMapsAMapSearchResult result = OnlineMapsAMapSearch.GetResult(response);
            // An unparseable reply or a status other than 1 ends here, leaving the map without
            // markers because Find already removed them.
            if (result == null)
                return;
            if (result.status != 1)
            {
                return;
            }

            line.Clear();
            foreach (OnlineMapsAMapSearchResult.POI poi in result.pois)
            {
                double lng, lat;
                poi.GetLocation(out lng, out lat);
                // Coordinates are narrowed from double to float for the line, keeping about seven
                // significant digits, e.g. 120.123456789 becomes roughly 120.12346.
                line.Add(new Vector2((float)lng, (float)lat));
                OnlineMapsMarkerManager.CreateItem(lng, lat, poi.name);
            }
            LocateMarker locateMarker = GetComponent<LocateMarker>();
            if (locateMarker != null)
            {
                locateMarker.CenterViewMarkers(17, false);
            }

            OnlineMapsInteractiveElementManager<OnlineMapsDrawingElementManager, OnlineMapsDrawingElement>.AddItem(new OnlineMapsDrawingLine(line, Color.green));
        }
    }
}
