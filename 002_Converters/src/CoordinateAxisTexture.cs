using UnityEngine;

/// <summary>
/// Draws a graph's distance grid into a texture: a line across the graph at each mark, and the axis
/// line itself.
/// </summary>
public class CoordinateAxisTexture : MonoBehaviour
{
    /// <summary>Which way the distances run on the graph.</summary>
    public enum AxisDirection
    {
        Vertical,
        Horizontal
    }

    /// <summary>The texture that the last DrawTexture drew.</summary>
    public Texture2D Texture { get; private set; }

    /// <summary>
    /// A clear width × height texture spanning low to high along the axis, with a line lineWidth
    /// pixels thick at each mark. A vertical axis runs up the texture's middle (the target line), a
    /// horizontal one along its bottom (the ground).
    /// </summary>
    public void DrawTexture(int width, int height, int low, int high, int[] marks, AxisDirection direction, Color color, int lineWidth)
    {
        Texture = new Texture2D(width, height);
        bool isVertical = direction == AxisDirection.Vertical;
        float pixelsPerUnit = (isVertical ? height : width) / (float)(high - low);
        foreach (var mark in marks)
            DrawLine(Mathf.RoundToInt((mark - low) * pixelsPerUnit), lineWidth, isVertical, color);
        DrawLine(isVertical ? width / 2 - lineWidth / 2 : 0, lineWidth, !isVertical, color);
        Texture.Apply();
    }

    /// <summary>A band of rows (or columns) from start, thickness pixels wide, across the texture.</summary>
    private void DrawLine(int start, int thickness, bool isRow, Color color)
    {
        int end = Mathf.Min(start + thickness, isRow ? Texture.height : Texture.width);
        int length = isRow ? Texture.width : Texture.height;
        for (int k = Mathf.Max(start, 0); k < end; k++)
        {
            for (int i = 0; i < length; i++)
            {
                if (isRow)
                    Texture.SetPixel(i, k, color);
                else
                    Texture.SetPixel(k, i, color);
            }
        }
    }
}
