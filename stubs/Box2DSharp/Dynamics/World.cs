// A stand-in for the Box2DSharp physics engine: a kinematic world. Step moves bodies by their velocity,
// keeps the contacts and pushes overlapping solid fixtures apart by translation; no impulses, friction
// or joints.
using System.Numerics;
using Box2DSharp.Collision;
using Box2DSharp.Collision.Collider;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Common;
using Box2DSharp.Dynamics.Contacts;

namespace Box2DSharp.Dynamics;

public class World
{
    /// <summary>
    /// Overlap left in place, so that a body pressed against another stays touching it.
    /// </summary>
    private const float LinearSlop = 0.005f;

    /// <summary>
    /// Share of the overlap removed per position iteration.
    /// </summary>
    private const float Baumgarte = 0.2f;

    private const float MaxCorrection = 0.2f;

    private readonly List<Body> bodies = [];
    private readonly List<Body> changed = [];
    private IContactListener? listener;
    private IDrawer? drawer;
    private int fixtureCount;

    public World(ref Vector2 gravity) => Gravity = gravity;

    private Vector2 Gravity { get; }

    public IReadOnlyList<Body> BodyList => bodies;

    public ContactManager ContactManager { get; } = new();

    public Body CreateBody(ref BodyDef def)
    {
        var body = new Body(this, def);
        bodies.Add(body);
        MarkChanged(body);
        return body;
    }

    /// <summary>
    /// Ends the body's touching contacts, then drops its contacts and the body.
    /// </summary>
    public void DestroyBody(Body body)
    {
        foreach (var contact in ContactManager.ContactList.Where(o => o.FixtureA.Body == body || o.FixtureB.Body == body).ToArray())
        {
            Destroy(contact);
        }

        bodies.Remove(body);
        changed.Remove(body);
    }

    public void SetContactListener(IContactListener listener) => this.listener = listener;

    public void SetDebugDrawer(IDrawer drawer) => this.drawer = drawer;

    /// <summary>
    /// Moves each non-static body by its velocity, updates the contacts of the bodies that moved or got
    /// fixtures (calling BeginContact and EndContact), then, with position iterations, pushes touching
    /// solid fixtures apart: a static body never moves and the lighter body gives way.
    /// </summary>
    public void Step(float dt, int velocityIterations, int positionIterations)
    {
        foreach (var body in bodies.Where(o => o.BodyType != BodyType.StaticBody))
        {
            if (body.BodyType == BodyType.DynamicBody)
            {
                body.LinearVelocity = (body.LinearVelocity + dt * body.GravityScale * Gravity) / (1 + dt * body.LinearDamping);
                body.AngularVelocity /= 1 + dt * body.AngularDamping;
            }

            // A body at rest keeps its pose bit for bit.
            if (body.LinearVelocity != Vector2.Zero || body.AngularVelocity != 0)
            {
                body.MoveTo(body.Position + dt * body.LinearVelocity, body.Angle + dt * body.AngularVelocity);
            }
        }

        UpdateContacts();
        for (var i = 0; i < positionIterations; i++)
        {
            PushApart();
        }

        UpdateContacts();
    }

    /// <summary>
    /// Reports every fixture the segment enters, nearest first, while the callback lets the cast go on.
    /// </summary>
    public void RayCast(IRayCastCallback callback, Vector2 point1, Vector2 point2)
    {
        var hits = new List<(Fixture Fixture, float Fraction, Vector2 Normal)>();
        foreach (var fixture in bodies.SelectMany(o => o.FixtureList))
        {
            if (CollisionUtils.RayCast(fixture, point1, point2, out var fraction, out var normal))
            {
                hits.Add((fixture, fraction, normal));
            }
        }

        var maxFraction = 1f;
        foreach (var hit in hits.OrderBy(o => o.Fraction))
        {
            if (hit.Fraction > maxFraction)
            {
                return;
            }

            var value = callback.RayCastCallback(hit.Fixture, point1 + hit.Fraction * (point2 - point1), hit.Normal, hit.Fraction);
            if (value == 0)
            {
                return;
            }

            if (value > 0)
            {
                maxFraction = value;
            }
        }
    }

    /// <summary>
    /// Fills each fixture's shape, coloured by body type, when the drawer asks for shapes.
    /// </summary>
    public void DebugDraw()
    {
        if (drawer is null || !drawer.Flags.HasFlag(DrawFlag.DrawShapeBit))
        {
            return;
        }

        foreach (var body in bodies)
        {
            var color = body.BodyType switch
            {
                BodyType.StaticBody => new Color(0.5f, 0.9f, 0.5f),
                BodyType.KinematicBody => new Color(0.5f, 0.5f, 0.9f),
                _ => new Color(0.9f, 0.7f, 0.7f)
            };
            foreach (var fixture in body.FixtureList)
            {
                if (fixture.Shape is CircleShape circle)
                {
                    drawer.DrawSolidCircle(fixture.WorldCenter, circle.Radius, body.GetTransform().Rotate(Vector2.UnitX), color);
                }
                else
                {
                    var vertices = fixture.WorldVertices.ToArray();
                    drawer.DrawSolidPolygon(vertices, vertices.Length, color);
                }
            }
        }
    }

    internal int NextFixtureId() => fixtureCount++;

    internal void MarkChanged(Body body)
    {
        if (!body.Changed)
        {
            body.Changed = true;
            changed.Add(body);
        }
    }

    /// <summary>
    /// Brings the contacts of the bodies that moved or got fixtures up to date (a pair of static bodies
    /// never has one): a contact exists while the two fixtures' bounds overlap and touches while the
    /// shapes do.
    /// </summary>
    private void UpdateContacts()
    {
        var moved = changed.ToArray();
        changed.Clear();
        foreach (var contact in ContactManager.ContactList.Where(o => o.FixtureA.Body.Changed || o.FixtureB.Body.Changed).ToArray())
        {
            Update(contact);
        }

        for (var i = 0; i < moved.Length; i++)
        {
            var body = moved[i];
            foreach (var other in bodies)
            {
                // A pair of two changed bodies is taken once, from the first of them.
                if (other == body || Array.IndexOf(moved, other, 0, i) >= 0 || other.FixtureList.Count == 0 || body.FixtureList.Count == 0 ||
                    (body.BodyType == BodyType.StaticBody && other.BodyType == BodyType.StaticBody) || !body.Bounds.Overlaps(other.Bounds))
                {
                    continue;
                }

                foreach (var fixture in body.FixtureList)
                {
                    foreach (var otherFixture in other.FixtureList)
                    {
                        var (a, b) = fixture.Id < otherFixture.Id ? (fixture, otherFixture) : (otherFixture, fixture);
                        if (a.Bounds.Overlaps(b.Bounds) && ContactManager.Find(a, b) is null)
                        {
                            Update(ContactManager.Add(a, b));
                        }
                    }
                }
            }
        }

        foreach (var body in moved)
        {
            body.Changed = false;
        }
    }

    private void Update(Contact contact)
    {
        var (a, b) = (contact.FixtureA, contact.FixtureB);
        if (!a.Bounds.Overlaps(b.Bounds))
        {
            Destroy(contact);
            return;
        }

        var touching = CollisionUtils.Collide(a, b, out _, out _, out var point);
        if (touching)
        {
            contact.Manifold = new Manifold(a.Body.GetTransform().ApplyInverse(point));
        }

        if (touching != contact.IsTouching)
        {
            contact.IsTouching = touching;
            if (touching)
            {
                listener?.BeginContact(contact);
            }
            else
            {
                listener?.EndContact(contact);
            }
        }
    }

    private void Destroy(Contact contact)
    {
        ContactManager.Remove(contact);
        if (contact.IsTouching)
        {
            contact.IsTouching = false;
            listener?.EndContact(contact);
        }
    }

    /// <summary>
    /// One pass over the touching solid contacts, each moved apart along its normal by a share of its
    /// overlap beyond the slop, split by inverse mass.
    /// </summary>
    private void PushApart()
    {
        foreach (var contact in ContactManager.ContactList)
        {
            var (a, b) = (contact.FixtureA.Body, contact.FixtureB.Body);
            var inverseMass = a.InverseMass + b.InverseMass;
            if (!contact.IsTouching || contact.FixtureA.IsSensor || contact.FixtureB.IsSensor || inverseMass == 0 ||
                !CollisionUtils.Collide(contact.FixtureA, contact.FixtureB, out var normal, out var depth, out _))
            {
                continue;
            }

            var correction = Math.Clamp(Baumgarte * (depth - LinearSlop), 0, MaxCorrection);
            if (correction == 0)
            {
                continue;
            }

            if (a.InverseMass > 0)
            {
                a.MoveTo(a.Position - normal * (correction * a.InverseMass / inverseMass), a.Angle);
            }

            if (b.InverseMass > 0)
            {
                b.MoveTo(b.Position + normal * (correction * b.InverseMass / inverseMass), b.Angle);
            }
        }
    }
}
