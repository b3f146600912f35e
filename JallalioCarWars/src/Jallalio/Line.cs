/*
 * A value type for a line segment between two points. It can build the four edges of a rotated
 * rectangle and find where this segment crosses them. Lines rotates the rectangle's corners about
 * its center. Intersections tests this segment against each edge through Intersection and keeps
 * only the points found. Intersection solves the two infinite lines, then rejects any point
 * outside both segments' coordinate ranges.
 */
using System.Drawing;
using System.Numerics;

namespace Jallalio;

public readonly struct Line
{
    public Vector2 A { get; init; }

    public Vector2 B { get; init; }

    public Line(Vector2 a, Vector2 b)
    {
        A = a;
        B = b;
    }

    /// <summary>
    /// Same counter-clockwise rotation as Box2DUtility.Rotate.
    /// </summary>
    private static Vector2 RotatePoint(float angle, Vector2 p)
    {
        var (sin, cos) = (MathF.Sin(angle), MathF.Cos(angle));
        return new Vector2(p.X * cos - p.Y * sin, p.X * sin + p.Y * cos);
    }

    /// <summary>
    /// Edges run tr→tl→bl→br→tr, a closed counter-clockwise loop at angle 0. For center (0,0), size
    /// 4×2 and angle 0, the corners are (2,1), (-2,1), (-2,-1) and (2,-1).
    /// </summary>
    public static IEnumerable<Line> Lines(Vector2 center, SizeF rect, float angle)
    {
        var tr = center + RotatePoint(angle, new Vector2(rect.Width / 2f, rect.Height / 2f));
        var tl = center + RotatePoint(angle, new Vector2(-rect.Width / 2f, rect.Height / 2f));
        var bl = center + RotatePoint(angle, new Vector2(-rect.Width / 2f, -rect.Height / 2f));
        var br = center + RotatePoint(angle, new Vector2(rect.Width / 2f, -rect.Height / 2f));
        yield return new Line(tr, tl);
        yield return new Line(tl, bl);
        yield return new Line(bl, br);
        yield return new Line(br, tr);
    }

    /// <summary>
    /// A segment crossing a corner can yield the same point twice, once for each edge meeting
    /// there.
    /// </summary>
    public IEnumerable<Vector2> Intersections(Vector2 center, SizeF rect, float angle)
    {
        return Lines(center, rect, angle)
            .Select(Intersection)
            .Where(o => o.HasValue)
            .Select(o => o.Value);
    }

    public Vector2? Intersection(Line other)
    {
        float x1 = A.X, y1 = A.Y, x2 = B.X, y2 = B.Y, x3 = other.A.X, y3 = other.A.Y, x4 = other.B.X, y4 = other.B.Y;

        // Calculate the denominators
        float denominator = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);

        // If the denominators are zero, the lines are parallel or coincident
        if (denominator == 0)
        {
            return null;
        }

        // Calculate the numerators
        float xNum = (x1 * y2 - y1 * x2) * (x3 - x4) - (x1 - x2) * (x3 * y4 - y3 * x4);
        float yNum = (x1 * y2 - y1 * x2) * (y3 - y4) - (y1 - y2) * (x3 * y4 - y3 * x4);

        // Calculate the intersection point
        float xIntersection = xNum / denominator;
        float yIntersection = yNum / denominator;

        // Check if the intersection point is within the line segments' bounds
        if (xIntersection < x1 && xIntersection < x2) return null;
        if (yIntersection < y1 && yIntersection < y2) return null;
        if (xIntersection > x1 && xIntersection > x2) return null;
        if (yIntersection > y1 && yIntersection > y2) return null;

        if (xIntersection < x3 && xIntersection < x4) return null;
        if (yIntersection < y3 && yIntersection < y4) return null;
        if (xIntersection > x3 && xIntersection > x4) return null;
        if (yIntersection > y3 && yIntersection > y4) return null;

        return new Vector2(xIntersection, yIntersection);
    }
}
