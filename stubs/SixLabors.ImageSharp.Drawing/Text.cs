// A stand-in for the SixLabors.ImageSharp.Drawing extensions (the package is not usable here):
// text as the glyph outlines SixLabors.Fonts lays out, flattened to rings.
using System.Numerics;
using SixLabors.Fonts;

namespace SixLabors.ImageSharp.Drawing.Processing;

internal static class Text
{
    private static readonly object @lock = new();
    private static (string Text, Font Font, PointF[][] Rings)? last;

    /// <summary>
    /// The outlines of the text laid out from (0, 0) with the font's defaults. The last layout is
    /// kept, because the outlined and inset texts draw the same text many times over.
    /// </summary>
    internal static PointF[][] Outlines(string text, Font font)
    {
        lock (@lock)
        {
            if (last is not { } hit || hit.Text != text || hit.Font != font)
            {
                var collector = new OutlineCollector();
                TextRenderer.RenderTextTo(collector, text, new TextOptions(font));
                last = hit = (text, font, collector.Rings.ToArray());
            }
            return hit.Rings;
        }
    }

    private class OutlineCollector : IGlyphRenderer
    {
        internal List<PointF[]> Rings { get; } = new();

        private readonly List<PointF> figure = new();
        private Vector2 current;

        public void BeginText(FontRectangle bounds) { }

        public void EndText() { }

        public bool BeginGlyph(FontRectangle bounds, GlyphRendererParameters parameters) => true;

        public void EndGlyph() { }

        public void BeginFigure() => figure.Clear();

        public void EndFigure()
        {
            if (figure.Count > 2)
            {
                Rings.Add(figure.ToArray());
            }
            figure.Clear();
        }

        public void MoveTo(Vector2 point)
        {
            EndFigure();
            LineTo(point);
        }

        public void LineTo(Vector2 point)
        {
            figure.Add(point);
            current = point;
        }

        public void QuadraticBezierTo(Vector2 secondControlPoint, Vector2 point)
        {
            var start = current;
            var n = Steps(start, secondControlPoint, point);
            for (var i = 1; i <= n; i++)
            {
                var t = (float)i / n;
                LineTo((1 - t) * (1 - t) * start + 2 * (1 - t) * t * secondControlPoint + t * t * point);
            }
        }

        public void CubicBezierTo(Vector2 secondControlPoint, Vector2 thirdControlPoint, Vector2 point)
        {
            var start = current;
            var n = Steps(start, secondControlPoint, thirdControlPoint, point);
            for (var i = 1; i <= n; i++)
            {
                var t = (float)i / n;
                var u = 1 - t;
                LineTo(u * u * u * start + 3 * u * u * t * secondControlPoint + 3 * u * t * t * thirdControlPoint + t * t * t * point);
            }
        }

        /// <summary>About one step per pixel of the control polygon, 2 to 16.</summary>
        private static int Steps(params Vector2[] points) =>
            Math.Clamp((int)MathF.Ceiling(points.Zip(points.Skip(1), Vector2.Distance).Sum()), 2, 16);
    }
}
