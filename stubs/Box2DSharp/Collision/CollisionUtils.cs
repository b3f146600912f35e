// A stand-in for the Box2DSharp physics engine: overlap, separation and ray tests on polygons and circles.
using System.Numerics;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;

namespace Box2DSharp.Collision;

public static class CollisionUtils
{
    /// <summary>
    /// The edge of poly1 with the largest separation from poly2 (positive when apart, the least
    /// penetration when overlapping); a tie keeps the lower edge index.
    /// </summary>
    public static float FindMaxSeparation(out int edgeIndex, PolygonShape poly1, in Transform xf1, PolygonShape poly2, in Transform xf2)
    {
        var transform1 = xf1;
        var transform2 = xf2;
        return MaxSeparation(
            poly1.Vertices.Select(o => transform1.Apply(o)).ToArray(),
            poly1.Normals.Select(o => transform1.Rotate(o)).ToArray(),
            poly2.Vertices.Select(o => transform2.Apply(o)).ToArray(),
            out edgeIndex);
    }

    private static float MaxSeparation(Vector2[] vertices1, Vector2[] normals1, Vector2[] vertices2, out int edgeIndex)
    {
        edgeIndex = 0;
        var max = -float.MaxValue;
        for (var i = 0; i < vertices1.Length; i++)
        {
            var separation = float.MaxValue;
            foreach (var v in vertices2)
            {
                separation = MathF.Min(separation, Vector2.Dot(normals1[i], v - vertices1[i]));
            }

            if (separation > max)
            {
                max = separation;
                edgeIndex = i;
            }
        }

        return max;
    }

    /// <summary>
    /// Whether the two shapes overlap; if so, the unit normal pointing from a to b, the depth to move
    /// them apart along it and a point where they meet, all in world coordinates.
    /// </summary>
    internal static bool Collide(Fixture a, Fixture b, out Vector2 normal, out float depth, out Vector2 point)
    {
        bool overlaps;
        switch (a.Shape, b.Shape)
        {
            case (PolygonShape, PolygonShape):
                var separationA = MaxSeparation(a.WorldVertices, a.WorldNormals, b.WorldVertices, out var edgeA);
                var separationB = MaxSeparation(b.WorldVertices, b.WorldNormals, a.WorldVertices, out var edgeB);
                overlaps = separationA < 0 && separationB < 0;
                (normal, depth, point) = separationA >= separationB
                    ? (a.WorldNormals[edgeA], -separationA, Deepest(b.WorldVertices, a.WorldNormals[edgeA]))
                    : (-b.WorldNormals[edgeB], -separationB, Deepest(a.WorldVertices, b.WorldNormals[edgeB]));
                return overlaps;
            case (PolygonShape, CircleShape circle):
                return PolygonCircle(a, b.WorldCenter, circle.Radius, out normal, out depth, out point);
            case (CircleShape circle, PolygonShape):
                overlaps = PolygonCircle(b, a.WorldCenter, circle.Radius, out normal, out depth, out point);
                normal = -normal;
                return overlaps;
            default:
                var (radiusA, radiusB) = (((CircleShape)a.Shape).Radius, ((CircleShape)b.Shape).Radius);
                var offset = b.WorldCenter - a.WorldCenter;
                var distance = offset.Length();
                normal = distance > 0 ? offset / distance : Vector2.UnitX;
                depth = radiusA + radiusB - distance;
                point = a.WorldCenter + normal * radiusA;
                return depth > 0;
        }
    }

    /// <summary>
    /// The vertex lying furthest against the normal.
    /// </summary>
    private static Vector2 Deepest(Vector2[] vertices, Vector2 normal) => vertices.MinBy(o => Vector2.Dot(normal, o));

    /// <summary>
    /// The closest feature of a convex polygon to a circle centre is its edge of largest separation or
    /// one of that edge's ends; a centre inside is pushed out through that edge.
    /// </summary>
    private static bool PolygonCircle(Fixture polygon, Vector2 center, float radius, out Vector2 normal, out float depth, out Vector2 point)
    {
        var vertices = polygon.WorldVertices;
        var separation = MaxSeparation(vertices, polygon.WorldNormals, [center], out var edge);
        if (separation <= 0)
        {
            normal = polygon.WorldNormals[edge];
            depth = radius - separation;
            point = center - normal * separation;
            return true;
        }

        var (v1, v2) = (vertices[edge], vertices[(edge + 1) % vertices.Length]);
        var along = Math.Clamp(Vector2.Dot(center - v1, v2 - v1) / (v2 - v1).LengthSquared(), 0, 1);
        point = v1 + along * (v2 - v1);
        var distance = Vector2.Distance(center, point);
        normal = distance > 0 ? (center - point) / distance : polygon.WorldNormals[edge];
        depth = radius - distance;
        return depth > 0;
    }

    /// <summary>
    /// Where the segment p1 to p2 enters the fixture's shape, as a fraction of the segment, with the
    /// outward normal there. A shape the segment starts inside is not entered.
    /// </summary>
    internal static bool RayCast(Fixture fixture, Vector2 p1, Vector2 p2, out float fraction, out Vector2 normal)
    {
        var d = p2 - p1;
        fraction = 0;
        normal = Vector2.Zero;
        if (fixture.Shape is CircleShape circle)
        {
            var s = p1 - fixture.WorldCenter;
            var b = Vector2.Dot(s, s) - circle.Radius * circle.Radius;
            var c = Vector2.Dot(s, d);
            var rr = Vector2.Dot(d, d);
            var sigma = c * c - rr * b;
            if (b <= 0 || rr <= 0 || sigma < 0)
            {
                return false;
            }

            var a = -(c + MathF.Sqrt(sigma));
            if (a < 0 || a > rr)
            {
                return false;
            }

            fraction = a / rr;
            normal = Vector2.Normalize(s + fraction * d);
            return true;
        }

        var (lower, upper, index) = (0f, 1f, -1);
        var vertices = fixture.WorldVertices;
        var normals = fixture.WorldNormals;
        for (var i = 0; i < vertices.Length; i++)
        {
            var numerator = Vector2.Dot(normals[i], vertices[i] - p1);
            var denominator = Vector2.Dot(normals[i], d);
            if (denominator == 0)
            {
                if (numerator < 0)
                {
                    return false;
                }
            }
            else if (denominator < 0 && numerator < lower * denominator)
            {
                (lower, index) = (numerator / denominator, i);
            }
            else if (denominator > 0 && numerator < upper * denominator)
            {
                upper = numerator / denominator;
            }

            if (upper < lower)
            {
                return false;
            }
        }

        if (index < 0)
        {
            return false;
        }

        (fraction, normal) = (lower, normals[index]);
        return true;
    }
}
