// A stand-in for the SixLabors.ImageSharp.Drawing extensions (the package is not usable here):
// the drawing options, pens and brushes the program names.
using System.Numerics;
using SixLabors.ImageSharp.PixelFormats;

namespace SixLabors.ImageSharp.Drawing.Processing;

/// <summary>How a drawing call blends (GraphicsOptions), fills shapes (ShapeOptions) and moves its geometry (Transform).</summary>
public class DrawingOptions
{
    public GraphicsOptions GraphicsOptions { get; set; } = new();

    public ShapeOptions ShapeOptions { get; set; } = new();

    public Matrix3x2 Transform { get; set; } = Matrix3x2.Identity;
}

/// <summary>Shapes fill even-odd; text always fills non-zero.</summary>
public class ShapeOptions
{
}

public interface IPen
{
    internal Color Color { get; }

    internal float Width { get; }
}

/// <summary>A solid stroke of the given width.</summary>
public class Pen : IPen
{
    private readonly Color color;
    private readonly float width;

    public Pen(Color color, float width)
    {
        this.color = color;
        this.width = width > 0 ? width : throw new ArgumentOutOfRangeException(nameof(width), "A pen needs a width above zero.");
    }

    Color IPen.Color => color;

    float IPen.Width => width;
}

public interface IBrush
{
    /// <summary>The colour (unpremultiplied RGBA) at a point of the image.</summary>
    internal Vector4 ColorAt(float x, float y);
}

internal class SolidBrush : IBrush
{
    private readonly Vector4 color;

    internal SolidBrush(Color color) => this.color = color.ToPixel<RgbaVector>().ToVector4();

    Vector4 IBrush.ColorAt(float x, float y) => color;
}

public enum GradientRepetitionMode
{
    /// <summary>No repetition: before the first stop and after the last their colours go on.</summary>
    None,
}

public readonly struct ColorStop
{
    public ColorStop(float ratio, in Color color)
    {
        Ratio = ratio;
        Color = color.ToPixel<RgbaVector>().ToVector4();
    }

    internal float Ratio { get; }

    internal Vector4 Color { get; }
}

/// <summary>
/// Colours along the line from start to end: a point takes the colour of its projection onto
/// that line, mixed linearly between the two stops around it.
/// </summary>
public class LinearGradientBrush : IBrush
{
    private readonly Vector2 start;
    private readonly Vector2 direction;
    private readonly ColorStop[] stops;

    public LinearGradientBrush(PointF start, PointF end, GradientRepetitionMode repetitionMode, params ColorStop[] stops)
    {
        this.start = start;
        direction = (Vector2)end - this.start;
        this.stops = stops.OrderBy(o => o.Ratio).ToArray();
    }

    Vector4 IBrush.ColorAt(float x, float y)
    {
        var t = Vector2.Dot(new Vector2(x, y) - start, direction) / direction.LengthSquared();
        if (t <= stops[0].Ratio)
        {
            return stops[0].Color;
        }
        for (var i = 1; i < stops.Length; i++)
        {
            if (t <= stops[i].Ratio)
            {
                return Vector4.Lerp(stops[i - 1].Color, stops[i].Color, (t - stops[i - 1].Ratio) / (stops[i].Ratio - stops[i - 1].Ratio));
            }
        }
        return stops[^1].Color;
    }
}
