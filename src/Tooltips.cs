/*
 * Keeps a UI tooltip pinned over one map marker and fills it from a scenic point's name and image.
 * SetTarget binds the marker, canvas and parent, moves this object under that parent and starts
 * loading the image, whose texture is set whenever the request completes. Each frame, Update
 * projects the marker to the screen and then into tooltipParent's local space.
 */
using InfinityCode.OnlineMapsExamples;
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Data;

public class Tooltips : MonoBehaviour
{
    OnlineMapsMarker marker;
    public Canvas tooltipCanvas;
    public RectTransform tooltipParent;
    RENVARIX.Data.ScenicPoint sp;
    
    public Text text;
    public RawImage image;

    public void SetTarget(OnlineMapsMarker _marker, Canvas _tooltipCanvas, RectTransform _tooltipParent, RENVARIX.Data.ScenicPoint _sp)
    {
        marker = _marker;
        tooltipCanvas = _tooltipCanvas;
        tooltipParent = _tooltipParent;
        transform.SetParent(tooltipParent);
        sp = _sp;

        text.text = sp.name;

        WebRequestHelper.GetTexture(sp.img, tex => {
            image.texture = tex;
        });
    }
    /// <summary>
    /// Forwards a click to the marker as if the marker itself had been clicked, so SetTarget must
    /// have run first.
    /// </summary>
    public void Clicked()
    {
        marker.OnClick(marker);
    }

    /// <summary>
    /// Shows and hides by toggling each graphic's enabled flag rather than deactivating the object,
    /// so Update keeps tracking the marker while it is hidden. GetComponentsInChildren also returns
    /// this object's own components.
    /// </summary>
    public void Show()
    {
        RawImage[] images = GetComponentsInChildren<RawImage>();
        Image[] bgImages = GetComponentsInChildren<Image>();
        Text[] texts = GetComponentsInChildren<Text>();

        foreach (var im in images)
        {
            im.enabled = true;
        }
        foreach (var im in bgImages)
        {
            im.enabled = true;
        }
        foreach (var te in texts)
        {
            te.enabled = true;
        }
    }
    // Hide
    public void Hide()
    {
        RawImage[] images = GetComponentsInChildren<RawImage>();
        Image[] bgImages = GetComponentsInChildren<Image>();
        Text[] texts = GetComponentsInChildren<Text>();
        foreach (var im in images)
        {
            im.enabled = false;
        }
        foreach (var im in bgImages)
        {
            im.enabled = false;
        }
        foreach (var te in texts)
        {
            te.enabled = false;
        }
    }

    void Update()
    {
        // Nothing moves until SetTarget has supplied a marker and canvas.
        if (marker == null || tooltipCanvas == null) return;

        Vector2 position = OnlineMapsControlBase.instance.GetScreenPosition(marker.position);
        Vector2 localPos;
        // Screen Space Overlay canvases must be given a null camera for this conversion, while the
        // other render modes use the canvas's worldCamera.
        Camera camera = tooltipCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : tooltipCanvas.worldCamera;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tooltipParent.transform as RectTransform, position, camera, out localPos);
        (transform as RectTransform).localPosition = localPos;
    }
}
