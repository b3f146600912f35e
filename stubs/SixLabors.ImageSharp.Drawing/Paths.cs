// A stand-in for the SixLabors.ImageSharp.Drawing extensions (the package is not usable here):
// the path types the program names, held as flattened rings of points.
using System.Collections;
using System.Numerics;
using Clipper2Lib;

namespace SixLabors.ImageSharp.Drawing;

/// <summary>Geometry: one or more rings of points, closed (a shape) or open (a line).</summary>
public interface IPath
{
    /// <summary>The axis-aligned box around every point.</summary>
    RectangleF Bounds { get; }

    internal PointF[][] Rings { get; }

    internal bool IsClosed { get; }
}

public interface IPathCollection : IEnumerable<IPath>
{
}

public class PathCollection : IPathCollection
{
    private readonly IPath[] paths;

    public PathCollection(params IPath[] paths) => this.paths = paths;

    public IEnumerator<IPath> GetEnumerator() => ((IEnumerable<IPath>)paths).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public interface ILineSegment
{
    internal PointF[] Points { get; }
}

/// <summary>A polyline through the given points.</summary>
public class LinearLineSegment : ILineSegment
{
    private readonly PointF[] points;

    public LinearLineSegment(PointF start, PointF end) : this(new[] { start, end }) { }

    public LinearLineSegment(PointF[] points) => this.points = points.Length >= 2
        ? points
        : throw new ArgumentOutOfRangeException(nameof(points), "A line segment needs at least two points.");

    PointF[] ILineSegment.Points => points;
}

/// <summary>A closed shape; the base of the other shapes here.</summary>
public class Polygon : IPath
{
    private readonly PointF[][] rings;
    private readonly bool closed;

    public Polygon(ILineSegment segment) : this(new[] { segment.Points }, true) { }

    internal Polygon(PointF[][] rings, bool closed)
    {
        this.rings = rings;
        this.closed = closed;
    }

    public RectangleF Bounds
    {
        get
        {
            var all = rings.SelectMany(o => o).ToArray();
            if (all.Length == 0)
            {
                return RectangleF.Empty;
            }
            float left = all.Min(o => o.X), top = all.Min(o => o.Y);
            return new RectangleF(left, top, all.Max(o => o.X) - left, all.Max(o => o.Y) - top);
        }
    }

    PointF[][] IPath.Rings => rings;

    bool IPath.IsClosed => closed;
}

/// <summary>The rectangle from (x, y) to (x + width, y + height).</summary>
public class RectangularPolygon : Polygon
{
    public RectangularPolygon(float x, float y, float width, float height)
        : base(new[] { new[] { new PointF(x, y), new PointF(x + width, y), new PointF(x + width, y + height), new PointF(x, y + height) } }, true) { }
}

/// <summary>A circle about its centre, flattened to about one point per pixel of its rim.</summary>
public class EllipsePolygon : Polygon
{
    public EllipsePolygon(float x, float y, float radius) : this(new PointF(x, y), radius) { }

    public EllipsePolygon(PointF center, float radius) : base(new[] { Circle(center, radius) }, true) { }

    private static PointF[] Circle(PointF c, float r)
    {
        var n = Math.Max(16, (int)MathF.Ceiling(2 * MathF.PI * r));
        return Enumerable.Range(0, n)
            .Select(i => new PointF(c.X + r * MathF.Cos(2 * MathF.PI * i / n), c.Y + r * MathF.Sin(2 * MathF.PI * i / n)))
            .ToArray();
    }
}

public static class PathExtensions
{
    /// <summary>The path less the holes (a boolean difference).</summary>
    public static IPath Clip(this IPath @this, params IPath[] holes) =>
        new Polygon(
            Geometry.FromClipper(Clipper.Difference(Geometry.ToClipper(@this.Rings), Geometry.ToClipper(holes.SelectMany(o => o.Rings)), FillRule.EvenOdd, Geometry.Precision)),
            @this.IsClosed);

    /// <summary>Turns the path about the centre of its bounds; positive degrees turn clockwise on screen.</summary>
    public static IPath RotateDegree(this IPath @this, float degrees)
    {
        var b = @this.Bounds;
        return @this.Transform(Matrix3x2.CreateRotation(degrees * MathF.PI / 180f, new Vector2(b.X + b.Width / 2, b.Y + b.Height / 2)));
    }

    public static IPath Translate(this IPath @this, float x, float y) => @this.Transform(Matrix3x2.CreateTranslation(x, y));

    internal static IPath Transform(this IPath @this, Matrix3x2 matrix) =>
        new Polygon(@this.Rings.Select(r => r.Select(p => (PointF)Vector2.Transform(p, matrix)).ToArray()).ToArray(), @this.IsClosed);
}

/// <summary>Conversion to and from Clipper2's paths, and stroking.</summary>
internal static class Geometry
{
    internal const int Precision = 3;

    internal static PathsD ToClipper(IEnumerable<PointF[]> rings) =>
        new(rings.Select(r => new PathD(r.Select(p => new PointD(p.X, p.Y)))));

    internal static PointF[][] FromClipper(PathsD paths) =>
        paths.Select(r => r.Select(p => new PointF((float)p.x, (float)p.y)).ToArray()).ToArray();

    /// <summary>
    /// The outline of a stroke of the given width centred on the path moved by half a pixel, so a
    /// one-pixel pen on whole coordinates lights whole pixels; square joins, butt ends. Fill it
    /// non-zero.
    /// </summary>
    internal static PointF[][] Stroke(IPath path, float width)
    {
        var moved = path.Translate(0.5f, 0.5f);
        return FromClipper(Clipper.InflatePaths(ToClipper(moved.Rings), width / 2, JoinType.Miter, moved.IsClosed ? EndType.Joined : EndType.Butt, 2, Precision));
    }
}
