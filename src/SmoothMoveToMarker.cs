/*
 * Moves the OnlineMaps centre to a marker at the zoom that is current when Init runs. A target
 * under 4 tiles away slides there over time seconds, and a farther one is jumped to at once. As a
 * ScriptableObject it gets no Unity Update callback, so the owner must call Update every frame
 * after Init.
 */
using UnityEngine;
[CreateAssetMenu]
public class SmoothMoveToMarker : ScriptableObject
{
    private float angle;
    private bool isMovement;
    private Vector2 fromPosition;
    private Vector2 toPosition;
    private double fromTileX;
    private double fromTileY;
    private double toTileX;
    private double toTileY;
    private int moveZoom;

    public float time = 3f;

    public void Init(OnlineMapsMarkerBase marker)
    {
        fromPosition = OnlineMaps.instance.position;
        toPosition = marker.position;
        moveZoom = OnlineMaps.instance.zoom;
        OnlineMaps.instance.projection.CoordinatesToTile(fromPosition.x, fromPosition.y, moveZoom, out fromTileX, out fromTileY);
        OnlineMaps.instance.projection.CoordinatesToTile(toPosition.x, toPosition.y, moveZoom, out toTileX, out toTileY);

        // The distance is measured in tiles at moveZoom, so the same pair of positions can slide
        // at a low zoom and jump at a high one.
        if (OnlineMapsUtils.Magnitude(fromTileX, fromTileY, toTileX, toTileY) < 4)
        {
            angle = 0;
            isMovement = true;
        }
        else
        {
            // Ends a slide still running, so Update does not move the map off the jump.
            isMovement = false;
            OnlineMaps.instance.position = toPosition;
        }
    }

    public void Update()
    {
        if (!isMovement) return;

        // angle is progress from 0 to 1. With time at 3, it reaches 1 after about 3 seconds of
        // frames, and it is clamped there on the last step.
        angle += Time.deltaTime / time;
        if (angle > 1)
        {
            isMovement = false;
            angle = 1;
        }

        // Interpolates in tile space at moveZoom and then converts back to coordinates. At angle
        // 0.5, the result is the tile midway between start and target.
        double tileX = (toTileX - fromTileX) * angle + fromTileX;
        double tileY = (toTileY - fromTileY) * angle + fromTileY;
        OnlineMaps.instance.projection.TileToCoordinates(tileX, tileY, moveZoom, out tileX, out tileY);
        OnlineMaps.instance.SetPosition(tileX, tileY);
    }
}
