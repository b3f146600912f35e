// A stand-in for the SixLabors.ImageSharp.Drawing extensions (the package is not usable here):
// the fill, stroke, line, text and clear calls the program makes. Each applies at once, in order,
// as a processor on the image being mutated; calls without options use the context's graphics
// options.
using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace SixLabors.ImageSharp.Drawing.Processing;

public static class DrawingExtensions
{
    /// <summary>Paints the whole image.</summary>
    public static IImageProcessingContext Fill(this IImageProcessingContext @this, Color color) =>
        @this.Fill(new SolidBrush(color));

    /// <summary>Paints the whole image.</summary>
    public static IImageProcessingContext Fill(this IImageProcessingContext @this, IBrush brush) =>
        @this.ApplyProcessor(new FillProcessor(null, false, brush, @this.GetGraphicsOptions()));

    public static IImageProcessingContext Fill(this IImageProcessingContext @this, Color color, IPath path) =>
        @this.ApplyProcessor(new FillProcessor(path.Rings, false, new SolidBrush(color), @this.GetGraphicsOptions()));

    public static IImageProcessingContext Fill(this IImageProcessingContext @this, Color color, RectangleF rectangle) =>
        @this.Fill(color, new RectangularPolygon(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));

    /// <summary>Strokes the rectangle's outline, centred on its edges moved by half a pixel.</summary>
    public static IImageProcessingContext Draw(this IImageProcessingContext @this, IPen pen, RectangleF rectangle) =>
        @this.Draw(pen, new RectangularPolygon(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));

    public static IImageProcessingContext Draw(this IImageProcessingContext @this, IPen pen, IPathCollection paths)
    {
        foreach (var path in paths)
        {
            @this = @this.Draw(pen, path);
        }
        return @this;
    }

    public static IImageProcessingContext Draw(this IImageProcessingContext @this, Color color, float thickness, IPath path) =>
        @this.Draw(new Pen(color, thickness), path);

    /// <summary>Strokes the open line through the points.</summary>
    public static IImageProcessingContext DrawLines(this IImageProcessingContext @this, Color color, float thickness, params PointF[] points) =>
        @this.Draw(new Pen(color, thickness), new Polygon(new[] { points }, false));

    private static IImageProcessingContext Draw(this IImageProcessingContext @this, IPen pen, IPath path) =>
        @this.ApplyProcessor(new FillProcessor(Geometry.Stroke(path, pen.Width), true, new SolidBrush(pen.Color), @this.GetGraphicsOptions()));

    /// <summary>
    /// Fills the text's glyph outlines (non-zero) laid out with the font's defaults from the
    /// location, moved by the options' transform.
    /// </summary>
    public static IImageProcessingContext DrawText(this IImageProcessingContext @this, DrawingOptions options, string text, Font font, Color color, PointF location)
    {
        var matrix = Matrix3x2.CreateTranslation(location) * options.Transform;
        var rings = Text.Outlines(text, font).Select(r => r.Select(p => (PointF)Vector2.Transform(p, matrix)).ToArray()).ToArray();
        return @this.ApplyProcessor(new FillProcessor(rings, true, new SolidBrush(color), options.GraphicsOptions));
    }

    public static IImageProcessingContext DrawText(this IImageProcessingContext @this, string text, Font font, Color color, PointF location) =>
        @this.DrawText(new DrawingOptions { GraphicsOptions = @this.GetGraphicsOptions() }, text, font, color, location);

    /// <summary>Overwrites every pixel with the colour.</summary>
    public static IImageProcessingContext Clear(this IImageProcessingContext @this, Color color) =>
        @this.ApplyProcessor(new FillProcessor(null, false, new SolidBrush(color), new GraphicsOptions
        {
            Antialias = @this.GetGraphicsOptions().Antialias,
            AlphaCompositionMode = PixelAlphaCompositionMode.Src,
            ColorBlendingMode = PixelColorBlendingMode.Normal,
            BlendPercentage = 1,
        }));
}
