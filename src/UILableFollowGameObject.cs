/*
 * Keeps a UI label over a world point by projecting wPos through the camera every LateUpdate once
 * SetFollowPosition has run. Positions with x strictly between 0 and 0.2 are ignored, which leaves
 * the label unpinned or on its earlier point.
 */
using UnityEngine;
using RENVARIX.Core.Camera;
using RENVARIX.UI.Panel;

public class UILableFollowGameObject : BasePanel
{
    public RectTransform self;

    public Camera cam;

    public Vector3 wPos;

    bool updatePos;

    public void LateUpdate()
    {
        if (!updatePos)
        {
            return;
        }
        self.anchoredPosition = cam.WorldToScreenPoint(wPos);
    }

    public void SetFollowPosition(Vector3 worldPos)
    {
        if (worldPos.x < 0.2 && worldPos.x > 0)
        {
            return;
        }

        wPos = worldPos;
        cam = TCameraController.Instance.Camera;
        updatePos = true;
    }
}
