// A stand-in for the Box2DSharp physics engine: a pair of fixtures on two bodies whose bounds overlap.
using Box2DSharp.Collision.Collider;

namespace Box2DSharp.Dynamics.Contacts;

public class Contact
{
    internal Contact(Fixture fixtureA, Fixture fixtureB)
    {
        FixtureA = fixtureA;
        FixtureB = fixtureB;
    }

    public Fixture FixtureA { get; }

    public Fixture FixtureB { get; }

    /// <summary>
    /// True while the two shapes overlap.
    /// </summary>
    public bool IsTouching { get; internal set; }

    public Manifold Manifold { get; internal set; }
}
