// A stand-in for the Box2DSharp physics engine: a shape fixed to a body, with its world geometry.
using System.Numerics;
using Box2DSharp.Collision;
using Box2DSharp.Collision.Shapes;

namespace Box2DSharp.Dynamics;

public class Fixture
{
    private int version = -1;
    private Vector2[] vertices = [];
    private Vector2[] normals = [];
    private Vector2 center;
    private AABB bounds;

    internal Fixture(Body body, FixtureDef def, int id)
    {
        Body = body;
        Shape = def.Shape;
        UserData = def.UserData;
        IsSensor = def.IsSensor;
        Density = def.Density;
        Id = id;
    }

    public Body Body { get; }

    public Shape Shape { get; }

    public object? UserData { get; }

    public bool IsSensor { get; }

    internal float Density { get; }

    /// <summary>
    /// Creation order within the world.
    /// </summary>
    internal int Id { get; }

    internal Vector2[] WorldVertices => Refresh().vertices;

    internal Vector2[] WorldNormals => Refresh().normals;

    internal Vector2 WorldCenter => Refresh().center;

    internal AABB Bounds => Refresh().bounds;

    /// <summary>
    /// Recomputes the world geometry when the body has moved since the last time.
    /// </summary>
    private Fixture Refresh()
    {
        if (version == Body.Version)
        {
            return this;
        }

        version = Body.Version;
        var xf = Body.GetTransform();
        Vector2 lower, upper;
        if (Shape is CircleShape circle)
        {
            center = xf.Apply(circle.Position);
            var r = new Vector2(circle.Radius);
            (lower, upper) = (center - r, center + r);
        }
        else
        {
            var polygon = (PolygonShape)Shape;
            if (vertices.Length != polygon.Vertices.Length)
            {
                (vertices, normals) = (new Vector2[polygon.Vertices.Length], new Vector2[polygon.Vertices.Length]);
            }

            (lower, upper) = (new Vector2(float.MaxValue), new Vector2(float.MinValue));
            for (var i = 0; i < vertices.Length; i++)
            {
                vertices[i] = xf.Apply(polygon.Vertices[i]);
                normals[i] = xf.Rotate(polygon.Normals[i]);
                (lower, upper) = (Vector2.Min(lower, vertices[i]), Vector2.Max(upper, vertices[i]));
            }
        }

        // These bounds fit the shape exactly, unlike Box2D, which widens a polygon's box by its
        // skin radius and gives the broad phase boxes a further margin.
        bounds = new AABB(ref lower, ref upper);
        return this;
    }
}
