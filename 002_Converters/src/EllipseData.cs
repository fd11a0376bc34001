using UnityEngine;

/// <summary>
/// An ellipse in pixels: semi-axis A along Angle (degrees, counter-clockwise from the x axis),
/// semi-axis B across it, centred at Center from the texture's middle.
/// </summary>
public class EllipseData
{
    public EllipseData(float a, float b, float angle, Vector2 center)
    {
        A = a;
        B = b;
        Angle = angle;
        Center = center;
    }

    public float A { get; private set; }
    public float B { get; private set; }
    public float Angle { get; private set; }
    public Vector2 Center { get; private set; }
}
