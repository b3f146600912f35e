// A stand-in for the Box2DSharp physics engine: the shapes a fixture can carry, in body-local coordinates.
using System.Numerics;
using Box2DSharp.Common;

namespace Box2DSharp.Collision.Shapes;

public abstract class Shape
{
    internal abstract float Area { get; }
}

public class PolygonShape : Shape
{
    internal Vector2[] Vertices { get; private set; } = [];

    /// <summary>
    /// Outward unit normal of edge i, which runs from vertex i to vertex i + 1.
    /// </summary>
    internal Vector2[] Normals { get; private set; } = [];

    internal override float Area => 4 * HalfWidth * HalfHeight;

    private float HalfWidth { get; set; }

    private float HalfHeight { get; set; }

    public void SetAsBox(float hx, float hy) => SetAsBox(hx, hy, Vector2.Zero, 0);

    /// <summary>
    /// Counter-clockwise from the lower left corner, so edge 0 faces -y, 1 faces +x, 2 faces +y and 3
    /// faces -x before the rotation.
    /// </summary>
    public void SetAsBox(float hx, float hy, Vector2 center, float angle)
    {
        var xf = new Transform(center, angle);
        (HalfWidth, HalfHeight) = (hx, hy);
        Vertices = [xf.Apply(new(-hx, -hy)), xf.Apply(new(hx, -hy)), xf.Apply(new(hx, hy)), xf.Apply(new(-hx, hy))];
        Normals = [xf.Rotate(-Vector2.UnitY), xf.Rotate(Vector2.UnitX), xf.Rotate(Vector2.UnitY), xf.Rotate(-Vector2.UnitX)];
    }
}

public class CircleShape : Shape
{
    public float Radius { get; set; }

    public Vector2 Position { get; set; }

    internal override float Area => MathF.PI * Radius * Radius;
}

public struct MassData
{
    public float Mass { get; set; }
}
