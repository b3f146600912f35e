// A stand-in for the Box2DSharp physics engine: where two touching shapes meet.
using System.Numerics;

namespace Box2DSharp.Collision.Collider;

public readonly struct Manifold
{
    internal Manifold(Vector2 localPoint) => LocalPoint = localPoint;

    /// <summary>
    /// The contact point in the local frame of FixtureA's body.
    /// </summary>
    public Vector2 LocalPoint { get; }
}
