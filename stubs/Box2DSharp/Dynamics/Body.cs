// A stand-in for the Box2DSharp physics engine: a rigid body with a pose, a velocity and fixtures.
using System.Numerics;
using Box2DSharp.Collision;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Common;

namespace Box2DSharp.Dynamics;

public class Body
{
    private readonly List<Fixture> fixtures = [];
    private (int Version, int Count) boundsKey = (-1, 0);
    private AABB bounds;

    internal Body(World world, BodyDef def)
    {
        World = world;
        BodyType = def.BodyType;
        UserData = def.UserData;
        Position = def.Position;
        Angle = def.Angle;
        LinearVelocity = def.LinearVelocity;
        AngularVelocity = def.AngularVelocity;
        LinearDamping = def.LinearDamping;
        AngularDamping = def.AngularDamping;
        GravityScale = def.GravityScale;
        ResetMass();
    }

    public World World { get; }

    public BodyType BodyType { get; }

    public object? UserData { get; set; }

    /// <summary>
    /// In creation order.
    /// </summary>
    public IReadOnlyList<Fixture> FixtureList => fixtures;

    public float LinearDamping { get; set; }

    public float AngularDamping { get; set; }

    /// <summary>
    /// Nothing sleeps in this stand-in: every body may sleep and none ever does.
    /// </summary>
    public bool IsSleepingAllowed => true;

    public bool IsAwake => true;

    internal Vector2 Position { get; private set; }

    internal float Angle { get; private set; }

    internal Vector2 LinearVelocity { get; set; }

    internal float AngularVelocity { get; set; }

    internal float GravityScale { get; }

    internal float Mass { get; private set; }

    /// <summary>
    /// 0 for static and kinematic bodies, which nothing pushes.
    /// </summary>
    internal float InverseMass => BodyType == BodyType.DynamicBody ? 1 / Mass : 0;

    /// <summary>
    /// Counts pose changes, so fixtures know when to recompute their world geometry.
    /// </summary>
    internal int Version { get; private set; }

    internal bool Changed { get; set; }

    /// <summary>
    /// Bounds of all the body's fixtures.
    /// </summary>
    internal AABB Bounds
    {
        get
        {
            if (boundsKey != (Version, fixtures.Count))
            {
                boundsKey = (Version, fixtures.Count);
                var lower = fixtures.Aggregate(new Vector2(float.MaxValue), (o, f) => Vector2.Min(o, f.Bounds.LowerBound));
                var upper = fixtures.Aggregate(new Vector2(float.MinValue), (o, f) => Vector2.Max(o, f.Bounds.UpperBound));
                bounds = new AABB(ref lower, ref upper);
            }

            return bounds;
        }
    }

    public Fixture CreateFixture(FixtureDef def)
    {
        var fixture = new Fixture(this, def, World.NextFixtureId());
        fixtures.Add(fixture);
        ResetMass();
        World.MarkChanged(this);
        return fixture;
    }

    public Vector2 GetPosition() => Position;

    public float GetAngle() => Angle;

    public Transform GetTransform() => new(Position, Angle);

    public void SetTransform(Vector2 position, float angle) => MoveTo(position, angle);

    public void SetLinearVelocity(in Vector2 v)
    {
        if (BodyType != BodyType.StaticBody)
        {
            LinearVelocity = v;
        }
    }

    public void SetAngularVelocity(float w)
    {
        if (BodyType != BodyType.StaticBody)
        {
            AngularVelocity = w;
        }
    }

    public void GetMassData(out MassData data) => data = new MassData { Mass = Mass };

    /// <summary>
    /// Only a dynamic body takes a mass; one of 0 or less becomes 1.
    /// </summary>
    public void SetMassData(ref MassData data)
    {
        if (BodyType == BodyType.DynamicBody)
        {
            Mass = data.Mass > 0 ? data.Mass : 1;
        }
    }

    internal void MoveTo(Vector2 position, float angle)
    {
        Position = position;
        Angle = angle;
        Version++;
        World.MarkChanged(this);
    }

    /// <summary>
    /// A dynamic body weighs the density times the area of its fixtures, at least 1.
    /// </summary>
    private void ResetMass()
    {
        var mass = fixtures.Sum(o => o.Density * o.Shape.Area);
        Mass = BodyType == BodyType.DynamicBody ? (mass > 0 ? mass : 1) : 0;
    }
}
