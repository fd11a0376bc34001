using UnityEngine;

/// <summary>
/// Draws a dispersion ellipse into a texture. Angles are in degrees, counter-clockwise from the x
/// axis, here and in EllipseData.
/// </summary>
public class EllipseTexture : MonoBehaviour
{
    private static readonly Color EllipseColor = new Color(1f, 0.85f, 0f, 1f);

    /// <summary>The texture that the last DrawEllipse drew.</summary>
    public Texture2D Texture { get; private set; }

    /// <summary>
    /// A clear width × height texture with the ellipse's outline; the ellipse's centre is measured
    /// from the texture's middle.
    /// </summary>
    public void DrawEllipse(int width, int height, EllipseData data)
    {
        Texture = new Texture2D(width, height);
        Draw(Texture, data, new Vector2(width / 2f, height / 2f), EllipseColor);
        Texture.Apply();
    }

    /// <summary>
    /// Draws the ellipse's outline into the texture, its centre measured from origin (pixels).
    /// Points off the texture are left out; a negative or undefined semi-axis counts as 0.
    /// </summary>
    public static void Draw(Texture2D texture, EllipseData data, Vector2 origin, Color color)
    {
        float a = Mathf.Max(data.A, 0f);
        float b = Mathf.Max(data.B, 0f);
        float cos = Mathf.Cos(data.Angle * Mathf.Deg2Rad);
        float sin = Mathf.Sin(data.Angle * Mathf.Deg2Rad);
        int steps = 16 + (int)(8f * Mathf.Max(a, b));
        for (int i = 0; i < steps; i++)
        {
            float t = 2f * Mathf.PI * i / steps;
            float u = a * Mathf.Cos(t);
            float v = b * Mathf.Sin(t);
            int x = Mathf.RoundToInt(origin.x + data.Center.x + u * cos - v * sin);
            int y = Mathf.RoundToInt(origin.y + data.Center.y + u * sin + v * cos);
            if (x >= 0 && y >= 0 && x < texture.width && y < texture.height)
                texture.SetPixel(x, y, color);
        }
    }

    /// <summary>
    /// The direction of the vector in degrees, counter-clockwise from the x axis: (0, 1) gives 90.
    /// </summary>
    public static float CalculateAngle(Vector2 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The semi-axis b of the ellipse centred at (cx, cy), rotated by angle (degrees), with semi-axis
    /// a along the angle, that passes through (x, y). NaN or infinity where no such ellipse exists:
    /// the point lies at or beyond a along the axis.
    /// </summary>
    public static float CalcEllipseB(float x, float y, float cx, float cy, float angle, float a)
    {
        float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
        float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
        float u = (x - cx) * cos + (y - cy) * sin;
        float v = (y - cy) * cos - (x - cx) * sin;
        return Mathf.Abs(v) / Mathf.Sqrt(1f - u * u / (a * a));
    }
}
