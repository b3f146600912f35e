// A stand-in for the Box2DSharp physics engine: what a body and a fixture are created from.
using System.Numerics;
using Box2DSharp.Collision.Shapes;

namespace Box2DSharp.Dynamics;

public enum BodyType
{
    StaticBody = 0,
    KinematicBody = 1,
    DynamicBody = 2
}

public class BodyDef
{
    public BodyType BodyType { get; set; }

    public Vector2 Position { get; set; }

    public float Angle { get; set; }

    public Vector2 LinearVelocity { get; set; }

    public float AngularVelocity { get; set; }

    public float LinearDamping { get; set; }

    public float AngularDamping { get; set; }

    public float GravityScale { get; set; } = 1;

    /// <summary>
    /// Kept for the callers; this stand-in has no continuous collision.
    /// </summary>
    public bool Bullet { get; set; }

    public object? UserData { get; set; }
}

public class FixtureDef
{
    public required Shape Shape { get; set; }

    public object? UserData { get; set; }

    public float Density { get; set; }

    /// <summary>
    /// Kept for the callers; this stand-in solves no friction or bounce.
    /// </summary>
    public float Friction { get; set; }

    public float Restitution { get; set; }

    public bool IsSensor { get; set; }
}
