// A stand-in for the SixLabors.ImageSharp.Drawing extensions (the package is not usable here):
// the coverage rasterizer and the processor that blends a brush into the image through it.
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing.Processors;

namespace SixLabors.ImageSharp.Drawing.Processing;

/// <summary>
/// Fills rings (null: the whole image) with a brush. Pixel (x, y) is the square [x, x+1) × [y, y+1);
/// its coverage is the area inside the rings, found on 16 sub-scanlines per pixel row with exact
/// horizontal spans. Coverage × BlendPercentage is the amount given to ImageSharp's own pixel
/// blender for the options' colour blending and alpha composition (SrcOver, DestOut, Src, ...).
/// </summary>
internal class FillProcessor : IImageProcessor
{
    private const int SubScanlines = 16;

    private readonly PointF[][]? rings;
    private readonly bool nonZero;
    private readonly IBrush brush;
    private readonly GraphicsOptions options;

    internal FillProcessor(PointF[][]? rings, bool nonZero, IBrush brush, GraphicsOptions options)
    {
        this.rings = rings;
        this.nonZero = nonZero;
        this.brush = brush;
        this.options = options;
    }

    /// <summary>
    /// The source rectangle is ignored, so the fill always covers the whole image, unlike
    /// ImageSharp's own processors, which work only inside the rectangle ApplyProcessor is given.
    /// </summary>
    public IImageProcessor<TPixel> CreatePixelSpecificProcessor<TPixel>(Configuration configuration, Image<TPixel> source, Rectangle sourceRectangle)
        where TPixel : unmanaged, IPixel<TPixel>
        => new Applier<TPixel>(this, configuration, source);

    private class Applier<TPixel> : IImageProcessor<TPixel> where TPixel : unmanaged, IPixel<TPixel>
    {
        private readonly FillProcessor fill;
        private readonly Configuration configuration;
        private readonly Image<TPixel> source;

        internal Applier(FillProcessor fill, Configuration configuration, Image<TPixel> source)
        {
            this.fill = fill;
            this.configuration = configuration;
            this.source = source;
        }

        public void Dispose() { }

        public void Execute()
        {
            var coverage = fill.Coverage(source.Width, source.Height);
            var blender = PixelOperations<TPixel>.Instance.GetPixelBlender(fill.options);
            var colors = new TPixel[source.Width];
            var amounts = new float[source.Width];
            var solid = fill.brush is SolidBrush;
            if (solid)
            {
                colors[0].FromVector4(fill.brush.ColorAt(0, 0));
                colors.AsSpan().Fill(colors[0]);
            }
            for (var f = 0; f < source.Frames.Count; f++)
            {
                source.Frames[f].ProcessPixelRows(rows =>
                {
                    foreach (var (y, left, cover) in coverage)
                    {
                        for (var i = 0; i < cover.Length; i++)
                        {
                            amounts[i] = (fill.options.Antialias ? cover[i] : cover[i] >= 0.5f ? 1 : 0) * fill.options.BlendPercentage;
                            if (!solid)
                            {
                                colors[i].FromVector4(fill.brush.ColorAt(left + i + 0.5f, y + 0.5f));
                            }
                        }
                        // Only the runs of covered pixels are blended.
                        var row = rows.GetRowSpan(y).Slice(left, cover.Length);
                        for (int start = 0, end = 0; start < cover.Length; start = end)
                        {
                            for (; start < cover.Length && amounts[start] == 0; start++) { }
                            for (end = start; end < cover.Length && amounts[end] > 0; end++) { }
                            var run = row.Slice(start, end - start);
                            blender.Blend(configuration, run, run, colors.AsSpan(start, end - start), amounts.AsSpan(start, end - start));
                        }
                    }
                });
            }
        }
    }

    /// <summary>Per covered pixel row: its index, the first covered column and the coverage from there on.</summary>
    private IEnumerable<(int Y, int Left, float[] Cover)> Coverage(int width, int height)
    {
        if (rings == null)
        {
            var full = Enumerable.Repeat(1f, width).ToArray();
            return Enumerable.Range(0, height).Select(y => (y, 0, full));
        }

        // Each edge is filed under every pixel row it crosses.
        var edges = rings.SelectMany(r => r.Select((p, i) => (A: p, B: r[(i + 1) % r.Length]))).Where(e => e.A.Y != e.B.Y).ToArray();
        if (edges.Length == 0)
        {
            return Array.Empty<(int, int, float[])>();
        }
        var top = Math.Max(0, (int)MathF.Floor(edges.Min(e => Math.Min(e.A.Y, e.B.Y))));
        var bottom = Math.Min(height - 1, (int)MathF.Floor(edges.Max(e => Math.Max(e.A.Y, e.B.Y))));
        var byRow = new List<(PointF A, PointF B)>?[Math.Max(0, bottom - top + 1)];
        foreach (var e in edges)
        {
            for (int y = Math.Max(top, (int)MathF.Floor(Math.Min(e.A.Y, e.B.Y))), last = Math.Min(bottom, (int)MathF.Floor(Math.Max(e.A.Y, e.B.Y))); y <= last; y++)
            {
                (byRow[y - top] ??= new()).Add(e);
            }
        }

        var result = new List<(int, int, float[])>();
        var cover = new float[width + 1];
        var runs = new float[width + 2];
        var crossings = new List<(float X, int Winding)>();
        for (var y = top; y <= bottom; y++)
        {
            if (byRow[y - top] is not { } rowEdges)
            {
                continue;
            }
            Array.Clear(cover);
            Array.Clear(runs);
            int minX = width, maxX = -1;
            for (var s = 0; s < SubScanlines; s++)
            {
                var sy = y + (s + 0.5f) / SubScanlines;
                crossings.Clear();
                foreach (var (a, b) in rowEdges)
                {
                    if (sy >= Math.Min(a.Y, b.Y) && sy < Math.Max(a.Y, b.Y))
                    {
                        crossings.Add((a.X + (sy - a.Y) * (b.X - a.X) / (b.Y - a.Y), b.Y > a.Y ? 1 : -1));
                    }
                }
                crossings.Sort((p, q) => p.X.CompareTo(q.X));
                var winding = 0;
                for (var i = 0; i < crossings.Count - 1; i++)
                {
                    winding += crossings[i].Winding;
                    if (nonZero ? winding != 0 : (i % 2) == 0)
                    {
                        var x0 = Math.Clamp(crossings[i].X, 0, width);
                        var x1 = Math.Clamp(crossings[i + 1].X, 0, width);
                        if (x1 <= x0)
                        {
                            continue;
                        }
                        int p0 = (int)x0, p1 = (int)x1;
                        if (p0 == p1)
                        {
                            cover[p0] += x1 - x0;
                        }
                        else
                        {
                            // Partial cells at both ends; whole cells between are counted as a run.
                            cover[p0] += p0 + 1 - x0;
                            cover[p1] += x1 - p1;
                            runs[p0 + 1] += 1;
                            runs[p1] -= 1;
                        }
                        minX = Math.Min(minX, p0);
                        maxX = Math.Max(maxX, Math.Min(p1, width - 1));
                    }
                }
            }
            if (maxX < minX)
            {
                continue;
            }
            var run = 0f;
            for (var x = 0; x < minX; x++)
            {
                run += runs[x];
            }
            var row = new float[maxX - minX + 1];
            for (var x = minX; x <= maxX; x++)
            {
                run += runs[x];
                row[x - minX] = Math.Min(1f, (cover[x] + run) / SubScanlines);
            }
            result.Add((y, minX, row));
        }
        return result;
    }
}
