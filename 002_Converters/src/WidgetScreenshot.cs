using System;
using UnityEngine;

/// <summary>
/// Captures the screen area of a widget. The stand-in renderer draws nothing, so the capture is
/// blank (white) pixels of the widget's size.
/// </summary>
public class WidgetScreenshot : MonoBehaviour
{
    public void MakeScreenshotOf(UIWidget widget, Action<Texture2D> onCaptured)
    {
        var texture = new Texture2D(widget.width, widget.height);
        var pixels = texture.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = Color.white;
        texture.SetPixels(pixels);
        texture.Apply();
        onCaptured(texture);
    }
}
