// A stand-in for the Box2DSharp physics engine: the callbacks a world makes to the program.
using System.Numerics;
using Box2DSharp.Dynamics.Contacts;

namespace Box2DSharp.Dynamics;

/// <summary>
/// Called inside World.Step: BeginContact when two shapes start to overlap, EndContact when they stop.
/// </summary>
public interface IContactListener
{
    void BeginContact(Contact contact);

    void EndContact(Contact contact);
}

/// <summary>
/// No impulses are solved here, so it carries nothing.
/// </summary>
public readonly struct ContactImpulse { }

/// <summary>
/// The return value steers the cast: -1 ignores the fixture, 0 stops, a fraction clips the ray there
/// and 1 goes on unclipped.
/// </summary>
public interface IRayCastCallback
{
    float RayCastCallback(Fixture fixture, in Vector2 point, in Vector2 normal, float fraction);
}
