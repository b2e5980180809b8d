/*
 * Each frame, after Update has moved things, this sets the UI rect's anchored position to the
 * target's screen-space position from the given camera.
 */
using UnityEngine;

public class TestFollow : MonoBehaviour
{
    public Transform target;
    public RectTransform ui;
    public Camera worldCam;
    private void LateUpdate()
    {
        ui.anchoredPosition = worldCam.WorldToScreenPoint(target.position);
    }
}
