// Stand-in for the Online Maps plug-in's drawing elements (OnlineMapsDrawingElement, OnlineMapsDrawingLine): the line's points, colour and width; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class OnlineMapsDrawingElement : IOnlineMapsInteractiveElement
{
    public virtual void DestroyInstance() { }
}

public class OnlineMapsDrawingLine : OnlineMapsDrawingElement
{
    /// <summary>(x = longitude, y = latitude) in order; the list passed in is kept, not copied.</summary>
    public List<Vector2> points;
    public Color color = Color.black;
    public float width = 1f;

    public OnlineMapsDrawingLine() : this(new List<Vector2>()) { }
    public OnlineMapsDrawingLine(List<Vector2> points) { this.points = points; }
    public OnlineMapsDrawingLine(List<Vector2> points, Color color) : this(points) { this.color = color; }
    public OnlineMapsDrawingLine(List<Vector2> points, Color color, float width) : this(points, color) { this.width = width; }
}
