using UnityEngine;

/// <summary>
/// Sits on the map panel's RectTransform (the mask rect MapManager lays out) and makes the map
/// camera draw exactly over it. MapManager sets referenceResolution to the same value as the map
/// UI's CanvasScaler and calls Init after every change of the panel's rect. JoystickManager and
/// AreaClickForUISwitchModule find this component to test whether a press is on the map.
/// </summary>
public class UILinkMapCamera : MonoBehaviour
{
    /// <summary>
    /// The camera that renders the map. When not set, the map control's activeCamera is used.
    /// </summary>
    public Camera mapCamera;

    /// <summary>
    /// The canvas reference resolution the panel is laid out in (1080x1920 portrait, 1920x1080
    /// landscape).
    /// </summary>
    public Vector2 referenceResolution = new Vector2(1080, 1920);

    /// <summary>
    /// Sets the map camera's viewport rect to the panel's rect: the panel is measured in canvas
    /// units from the canvas's bottom-left corner and divided by referenceResolution, which gives
    /// the normalized rect (0..1) Camera.rect takes.
    /// </summary>
    public void Init()
    {
        Camera cam = mapCamera;
        if (cam == null && OnlineMapsControlBase.instance != null)
        {
            cam = OnlineMapsControlBase.instance.activeCamera;
        }
        RectTransform panel = GetComponent<RectTransform>();
        Canvas canvas = GetComponentInParent<Canvas>();
        if (cam == null || panel == null || canvas == null)
        {
            Debug.LogWarning("UILinkMapCamera: map camera, panel RectTransform or canvas missing");
            return;
        }
        if (referenceResolution.x <= 0 || referenceResolution.y <= 0)
        {
            return;
        }

        RectTransform canvasRT = canvas.rootCanvas.GetComponent<RectTransform>();
        Rect canvasRect = canvasRT.rect;

        // corners: bottom-left, top-left, top-right, bottom-right (world space)
        Vector3[] corners = new Vector3[4];
        panel.GetWorldCorners(corners);
        Vector2 min = (Vector2)canvasRT.InverseTransformPoint(corners[0]) - canvasRect.min;
        Vector2 max = (Vector2)canvasRT.InverseTransformPoint(corners[2]) - canvasRect.min;

        cam.rect = new Rect(min.x / referenceResolution.x, min.y / referenceResolution.y,
            (max.x - min.x) / referenceResolution.x, (max.y - min.y) / referenceResolution.y);
    }
}
