/*
 * Adds a marker wherever the map is clicked and brings it into view. OnMapClick, subscribed in
 * Start, places a numbered marker at the click coordinates and then either jumps to it or starts a
 * smooth move when LocateMarker has smooth set. Update advances that move each frame while canMove
 * stays true. A press reported by MouseRayClicker2D.ClickDown while MapTriggerUI has onTriggerUI
 * set stops the move.
 */
using UnityEngine;

/// <summary>
/// This example demonstrates using a marker on the map,
/// which points will be created right click on the map.
/// 
/// Documentation: http://infinity-code.com/assets/online-maps/documentation/markers/markers-simple.html
/// </summary>
namespace InfinityCode.OnlineMapsExamples
{
    [AddComponentMenu("Infinity Code/Online Maps/AMap/CreateMarker")]
    public class CreateMarker : MonoBehaviour
    {
        private OnlineMapsMarker marker;
        LocateMarker m_LocateMarker;
        MapTriggerUI m_MapTriggerUI;

        public bool canMove = false;

        void Start()
        {
            OnlineMapsControlBase.instance.OnMapClick += OnMapClick;
            m_LocateMarker = this.gameObject.GetComponent<LocateMarker>();
            m_MapTriggerUI = this.gameObject.GetComponent<MapTriggerUI>();
        }

        /// <summary>
        /// 添加点
        /// </summary>
        void OnMapClick()
        {
            // With a MapTriggerUI present, clicks only create markers while onTriggerUI is true;
            // without one every click does.
            if (m_MapTriggerUI != null && !m_MapTriggerUI.onTriggerUI)
                return;

            double lng, lat;
            OnlineMapsControlBase.instance.GetCoords(out lng, out lat);

            // The number comes from the current marker count, e.g. with 3 markers the new one is
            // "Marker 4"; once markers are removed, labels can repeat.
            string label = "Marker " + (OnlineMapsInteractiveElementManager<OnlineMapsMarkerManager, OnlineMapsMarker>.CountItems + 1);
            marker = OnlineMapsMarkerManager.CreateItem(lng, lat, label);


            if (m_LocateMarker != null)
            {
                if (m_LocateMarker.smooth)
                {
                    m_LocateMarker.SmoothMoveToMarker_Init(marker);
                    canMove = true;
                }
                else
                {
                    LocateMarker.FocusToMarker(marker);
                }
            }
            else
            {
                LocateMarker.FocusToMarker(marker);
            }

        }

        void Update()
        {
            if (m_MapTriggerUI != null && m_MapTriggerUI.onTriggerUI)
            {
                if (MouseRayClicker2D.ClickDown())
                {
                    canMove = false;
                }
            }


            if (m_LocateMarker != null && canMove)
            {
                m_LocateMarker.SmoothMoveToMarker_Update();
            }
        }
    }
}
