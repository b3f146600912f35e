/*
 * Extension helpers over Box2DSharp worlds, bodies, fixtures and contacts, plus plain vector and
 * angle math used with them. The contact queries all walk the world's contact list and keep only
 * touching contacts, filtering by sensor flags and by the string user data "skin", "bumper" or a
 * side name. Ray casts go through a private callback object that collects hits and returns them
 * sorted by fraction. Debug drawing is attached through one of two frame steppers, one real and
 * one that does nothing.
 */
using System.Linq;
using System.Numerics;
using System.Drawing;
using Box2DSharp.Collision;
using Box2DSharp.Collision.Collider;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;

namespace Jallalio;

public static class Box2DUtility
{
    private const char DegSymbol = '°';

    /// <summary>
    /// Returns a stepper whose methods do nothing; the world is not touched.
    /// </summary>
    public static IDrawFrameStepper GetDebugDrawNullFrameStepper(this World @this)
    {
        return new NullDrawFrameStepper();
    }

    /// <summary>
    /// Registers the drawer on the world so the world's debug-draw calls reach it, then returns
    /// that same drawer as the stepper, so the caller steps frames on the object the world draws
    /// into.
    /// </summary>
    public static IDrawFrameStepper GetDebugDrawFrameStepper(this World @this, SizeF worldSize, float scale)
    {
        var drawer = new DebugDrawer(@this.DebugDraw, worldSize.Width.Ceiling(), worldSize.Height.Ceiling(), scale)
        {
            Flags = DrawFlag.DrawShapeBit
        };
        @this.SetDebugDrawer(drawer);
        return drawer;
    }

    public static float Angle(this Vector2 @this)
    {
        return MathF.Atan2(@this.Y, @this.X);
    }

    /// <summary>
    /// Angle of the vector from point to this, measured from the +X axis.
    /// </summary>
    public static float PointAngle(this Vector2 @this, Vector2 point)
    {
        return MathF.Atan2(@this.Y - point.Y, @this.X - point.X);
    }

    public static Vector2 InvertY(this Vector2 @this)
    {
        return new Vector2(@this.X, -@this.Y);
    }

    public static float VectorAngle(this Vector2 @this, Vector2 vector)
    {
        return (MathF.Atan2(vector.Y, vector.X) - MathF.Atan2(@this.Y, @this.X) + MathF.PI) % MathF.Tau - MathF.PI;
    }

    /// <summary>
    /// Snaps an angle in radians to a sector index in [0, steps). For steps 8 and π/2: 8·(π/2)/2π =
    /// 2, then 2 + 8 + 0.5 = 10.5, floor 10, 10 % 8 = 2. For -π/2: -2 + 8.5 = 6.5, giving 6. Adding
    /// steps keeps the floored value positive for angles above about -2π, and the 0.5 rounds to the
    /// nearest sector.
    /// </summary>
    public static float CardinalAngle(this float @this, int steps = 8)
    {
        return MathF.Floor((steps * @this) / MathF.Tau + steps + 0.5f) % steps;
    }

    public static float Distance(this Vector2 @this, Vector2 point)
    {
        return Vector2.Distance(@this, point);
    }

    public static Vector2 Normalize(this Vector2 @this)
    {
        return Vector2.Normalize(@this);
    }

    public static float ClampRadians(this float @this)
    {
        return @this % MathF.Tau;
    }

    /// <summary>
    /// Reduces an angle into [-π, π]. For 3π/2 the remainder stays 3π/2, which is above π, so -2π +
    /// 3π/2 = -π/2 is returned.
    /// </summary>
    public static float OptimizeAngleRadians(this float @this)
    {
        var a = @this % MathF.Tau;
        if (a < -MathF.PI) return MathF.Tau + a;
        if (a > MathF.PI) return -MathF.Tau + a;
        return a;
    }

    public static float Dot(this Vector2 @this, Vector2 vector)
    {
        return Vector2.Dot(@this, vector);
    }

    /// <summary>
    /// Unsigned angle in [0, π] from the cosine of the two unit vectors; a zero-length input gives
    /// NaN.
    /// </summary>
    public static float AngleBetween(this Vector2 @this, Vector2 vector)
    {
        return MathF.Acos(Dot(@this.Normalize(), vector.Normalize()));
    }

    /// <summary>
    /// Counter-clockwise rotation in standard axes: (1, 0) by π/2 gives about (0, 1).
    /// </summary>
    public static Vector2 Rotate(this Vector2 @this, float radians)
    {
        var cos = MathF.Cos(radians);
        var sin = MathF.Sin(radians);
        return new Vector2(cos * @this.X - sin * @this.Y, sin * @this.X + cos * @this.Y);
    }

    /// <summary>
    /// Both the facing direction and the offset to the point are turned into unit vectors before
    /// the signed angle between them is taken.
    /// </summary>
    public static float RelativeAngle(this Body @this, Vector2 point)
    {
        var offset = point - @this.GetPosition();
        var angle = @this.GetAngle().NormalizeRadians();
        return VectorAngle(angle.ToNormalVectorFromRadians(), offset.Normalize()).NormalizeRadians();
    }

    public readonly struct RayCastHit
    {
        public Fixture Fixture { get; init; }
        public Vector2 Point { get; init; }
        public Vector2 Normal { get; init; }
        public float Fraction { get; init; }
    }

    /// <summary>
    /// Collects ray-cast hits for one query; the hit list lives on the instance, so each query
    /// object keeps its own results.
    /// </summary>
    private class RayCastQuery : IRayCastCallback
    {
        float IRayCastCallback.RayCastCallback(Fixture fixture, in Vector2 point, in Vector2 normal, float fraction)
        {
            // A null Include accepts every fixture. Returning -1 makes Box2D ignore this fixture
            // and keep going. Returning 1 keeps the full ray, so every accepted hit is reported.
            // Returning fraction clips the ray at this hit, so only nearer fixtures are reported
            // afterwards.
            if (Include?.Invoke(fixture) ?? true)
            {
                Process(fixture, point, normal, fraction);
                return Continue ? 1 : fraction;
            }

            return -1;
        }

        public World World { get; init; }

        public Vector2 Source { get; init; }

        public Vector2 Target { get; init; }

        public Predicate<Fixture> Include { get; init; }

        public bool Continue { get; init; }

        private List<RayCastHit> HitList { get; } = new();

        private void Process(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            HitList.Add(new RayCastHit
            {
                Fixture = fixture,
                Point = point,
                Normal = normal,
                Fraction = fraction
            });
        }

        /// <summary>
        /// The list is cleared first so repeated calls do not mix results. The OrderBy is deferred
        /// and reads HitList when enumerated; after sorting, the first element is the nearest
        /// accepted hit.
        /// </summary>
        public IEnumerable<RayCastHit> CastRay()
        {
            HitList.Clear();
            World.RayCast(this, Source, Target);
            return HitList.OrderBy(o => o.Fraction);
        }
    }

    public static IEnumerable<RayCastHit> CastRay(this World @this, Vector2 source, Vector2 target, Predicate<Fixture> include = null, bool @continue = false)
    {
        var query = new RayCastQuery
        {
            World = @this,
            Source = source,
            Target = target,
            Include = include,
            Continue = @continue
        };
        return query.CastRay();
    }

    public static string ToXY(this Vector2 @this)
    {
        return $"({@this.X:0.0}, {@this.Y:0.0})";
    }

    public static string ToDeg(this float @this)
    {
        return $"{@this:0.0}{DegSymbol}";
    }

    public static void Dispose(this World @this)
    {
        // The bodies are copied to an array first, because destroying a body changes the list
        // being walked.
        foreach (var body in @this.Bodies().ToArray())
        {
            @this.DestroyBody(body);
        }
    }

    public static IEnumerable<Body> Bodies(this World @this)
    {
        return @this.BodyList;
    }

    public static IEnumerable<Body> NonStaticBodies(this World @this)
    {
        return @this.Bodies().Where(o => o.BodyType != BodyType.StaticBody);
    }

    public static void FreezeBodies(this World @this)
    {
        foreach (var body in @this.NonStaticBodies())
        {
            // SetLinearVelocity takes its argument by ref, so a local is needed.
            Vector2 zero = Vector2.Zero;
            body.SetLinearVelocity(ref zero);
            body.SetAngularVelocity(0.0f);
        }
    }

    /// <summary>
    /// Folds each moving body's position and angle, scaled by 1,000,000 and cut to int, into one
    /// value with XOR, so body order does not change the result; 1.5 contributes 1,500,000.
    /// </summary>
    public static long HashNonStaticState(this World @this)
    {

        var state = 0L;
        foreach (var body in @this.NonStaticBodies())
        {
            var position = body.GetPosition();
            var angle = body.GetAngle();

            state ^= (int)(position.X * 1000000);
            state ^= (int)(position.Y * 1000000);
            state ^= (int)(angle * 1000000);
        }

        return state;
    }

    public static IEnumerable<Fixture> Fixtures(this Body @this)
    {
        return @this.FixtureList;
    }

    public static IEnumerable<Fixture> Sensors(this Body @this)
    {
        return @this.Fixtures().Where(o => o.IsSensor);
    }

    /// <summary>
    /// First sensor fixture tagged with the string "skin", or null if there is none.
    /// </summary>
    public static Fixture Skin(this Body @this)
    {
        return @this.Sensors().FirstOrDefault(o => o.UserData is string value && value == "skin");
    }

    public static Fixture Side(this Body @this, string side)
    {
        return @this.Sensors().FirstOrDefault(o => o.UserData is string value && value == side);
    }

    /// <summary>
    /// Returns the first touching contact between the two fixtures in either A/B order, or null if
    /// they are not touching.
    /// </summary>
    public static Box2DSharp.Dynamics.Contacts.Contact Contact(this Fixture @this, Fixture other)
    {
        foreach (var contact in @this.Body.World.ContactManager.ContactList)
        {
            if (contact.IsTouching)
            {
                if (contact.FixtureA == @this && contact.FixtureB == other)
                {
                    return contact;
                }
                
                if (contact.FixtureB == @this && contact.FixtureA == other)
                {
                    return contact;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Solves for the parameters a and b along each segment and accepts the point only if both lie
    /// in [0, 1]. For (0,0)-(2,0) and (1,-1)-(1,1): denominator = 2·2 = 4 and both numerators are
    /// 2, so a = b = 0.5 and the point is (1, 0). Parallel segments give a zero denominator and
    /// null.
    /// </summary>
    public static Vector2? FindLineIntersection(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
    {
        var denominator = ((end1.X - start1.X) * (end2.Y - start2.Y)) - ((end1.Y - start1.Y) * (end2.X - start2.X));
        if (denominator == 0)
        {
            return null;
        }

        var a = start1.Y - start2.Y;
        var b = start1.X - start2.X;
        var numerator1 = ((a) * (end2.X - start2.X)) - (b * (end2.Y - start2.Y));
        var numerator2 = ((a) * (end1.X - start1.X)) - (b * (end1.Y - start1.Y));
        a = numerator1 / denominator;
        b = numerator2 / denominator;

        if (a is < 0 or > 1 || b is < 0 or > 1)
        {
            return null;
        }

        return new Vector2 { X = start1.X + (a * (end1.X - start1.X)), Y = start1.Y + (a * (end1.Y - start1.Y)) };
    }
    
    public static bool IsSensor(this Fixture @this)
    {
        return @this.IsSensor;
    }

    public class Touch
    {
        public Fixture Fixture { get; init; }
        public Vector2 Point { get; init; }
    }

    /// <summary>
    /// Contacts that have a sensor on either side are skipped. Point is the manifold's local point,
    /// not a world position.
    /// </summary>
    public static IEnumerable<Touch> Contacts(this Body @this)
    {
        var contacts = @this.World.ContactManager.ContactList
            .Where(o => o.FixtureA.Body == @this || o.FixtureB.Body == @this);
        foreach (var contact in contacts)
        {
            if (contact.IsTouching && !contact.FixtureA.IsSensor && !contact.FixtureB.IsSensor)
            {
                var fixture = contact.FixtureA.NullIf(o => o.Body == @this) ?? contact.FixtureB;
                yield return new Touch
                {
                    Fixture = fixture,
                    Point = contact.Manifold.LocalPoint
                };
            }
        }
    }

    /// <summary>
    /// Yields the solid fixture on the other side of each touching contact where this body's
    /// fixture is tagged "bumper".
    /// </summary>
    public static IEnumerable<Fixture> Pushing(this Body @this)
    {
        var list = @this.World.ContactManager.ContactList;
        foreach (var contact in list)
        {
            if (contact.IsTouching)
            {
                if (contact.FixtureA.Body == @this &&
                    contact.FixtureA.UserData as string == "bumper" &&
                    !contact.FixtureB.IsSensor)
                {
                    yield return contact.FixtureB;
                }

                if (contact.FixtureB.Body == @this &&
                    contact.FixtureB.UserData as string == "bumper" &&
                    !contact.FixtureA.IsSensor)
                {
                    yield return contact.FixtureA;
                }
            }
        }
    }

    /// <summary>
    /// This body's fixture must be solid. The other side may be solid or a "skin" sensor. The other
    /// body is yielded once per matching contact, so one body can appear more than once.
    /// </summary>
    public static IEnumerable<Body> Touches(this Body @this)
    {
        var list = @this.World.ContactManager.ContactList;
        foreach (var contact in list)
        {
            if (contact.IsTouching)
            {
                if (!contact.FixtureA.IsSensor &&
                    contact.FixtureA.Body == @this &&
                    ((!contact.FixtureB.IsSensor) || (contact.FixtureB.UserData as string == "skin")))
                {
                    yield return contact.FixtureB.Body;
                }

                if (!contact.FixtureB.IsSensor &&
                    contact.FixtureB.Body == @this &&
                    ((!contact.FixtureA.IsSensor) || (contact.FixtureA.UserData as string == "skin")))
                {
                    yield return contact.FixtureA.Body;
                }
            }
        }
    }

    /// <summary>
    /// Keeps touching contacts between different bodies where at least one fixture is solid.
    /// </summary>
    public static IEnumerable<Box2DSharp.Dynamics.Contacts.Contact> Contacts(this World @this)
    {
        foreach (var contact in @this.ContactManager.ContactList)
        {
            if (contact.IsTouching)
            {
                var fixtureA = contact.FixtureA;
                var fixtureB = contact.FixtureB;

                if (fixtureA.Body != fixtureB.Body)
                {
                    if (!fixtureA.IsSensor || !fixtureB.IsSensor)
                    {
                        yield return contact;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each contact is added in both directions. Pairs whose other side is a sensor are dropped,
    /// though a sensor can still be the Self key. The result maps each body to its fixtures, and
    /// each fixture to the distinct fixtures touching it.
    /// </summary>
    public static IReadOnlyDictionary<Body, IReadOnlyDictionary<Fixture, IReadOnlyList<Fixture>>> ToBodyFixtureMap(this IEnumerable<Box2DSharp.Dynamics.Contacts.Contact> @this)
    {

        return @this
            .SelectMany(o => new[]
            {
                (Self: o.FixtureA, Other: o.FixtureB),
                (Self: o.FixtureB, Other: o.FixtureA)
            })
            .Where(o => !o.Other.IsSensor)
            .GroupBy(o => o.Self)
            .GroupBy(o => o.Key.Body)
            .ToDictionary(o => o.Key, o => (IReadOnlyDictionary<Fixture, IReadOnlyList<Fixture>>)o
                .ToDictionary(oo => oo.Key, oo => (IReadOnlyList<Fixture>)oo.Select(ooo => ooo.Other).Distinct().ToArray()));
    }

    public static bool IsSolid(this Box2DSharp.Dynamics.Contacts.Contact @this) => !@this.FixtureA.IsSensor && !@this.FixtureB.IsSensor;

    public static bool IncludesAnyOf(this Box2DSharp.Dynamics.Contacts.Contact @this, params Body[] bodies) => bodies.Contains(@this.FixtureA.Body) || bodies.Contains(@this.FixtureB.Body);

    public static bool IncludesAnyOf(this Box2DSharp.Dynamics.Contacts.Contact @this, params Fixture[] fixtures) => fixtures.Contains(@this.FixtureA) || fixtures.Contains(@this.FixtureB);

    /// <summary>
    /// The contact's two sides as fixtures, or as bodies, A first.
    /// </summary>
    public static KeyValuePair<T, T> Get<T>(this Box2DSharp.Dynamics.Contacts.Contact @this) where T : class => KeyValuePair.Create((@this.FixtureA as T ?? @this.FixtureA.Body as T)!, (@this.FixtureB as T ?? @this.FixtureB.Body as T)!);

    /// <summary>
    /// Adds a box fixture around a rectangle of the given size. x and y in [-1, 1] pick the side,
    /// and the scales pick how much of the edge the wall spans. For size 100×50, x = 1, heightScale
    /// = 1 and thickness 8: half sizes are 4 and 29, and the offset is (54, 0). That gives an
    /// 8-wide wall whose inner face lies on x = 50 and which covers the corners.
    /// </summary>
    public static Fixture AddWallOffsetFromCenter(this Body @this, object userData, System.Drawing.SizeF size, float x = 0, float y = 0, float widthScale = 0, float heightScale = 0, float thickness = 8)
    {
        var shape = new PolygonShape();
        var boxW = ((size.Width * widthScale) + thickness) / 2;
        var boxH = ((size.Height * heightScale) + thickness) / 2;
        var offset = new Vector2(size.Width * x / 2 + thickness * 0.5f * x, size.Height * y / 2 + thickness * 0.5f * y);
        shape.SetAsBox(boxW, boxH, offset, 0);
        var def = new FixtureDef
        {
            Shape = shape,
            UserData = userData,
            Friction = 0,
            Restitution = 0,
            Density = 1,
        };
        return @this.CreateFixture(def);
    }

    private class NullDrawFrameStepper : IDrawFrameStepper
    {
        public void Next(float delayFactor = 1) { }

        public void Save(string path) { }
    }
}
