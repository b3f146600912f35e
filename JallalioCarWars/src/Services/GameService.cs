/*
 * Runs the physics side of a car-combat table game on a Box2D world. Setup builds a walled table,
 * places the shuffled cars as compound bodies with solid and labelled sensor fixtures, and must
 * run before any movement, since it creates the world, contact listener, game and drawers.
 * PerformMovement moves one car at a time: it drives forward, then turns, in many small steps
 * while every other body is held still. A contact callback records collisions, and a recorded
 * collision cuts the current phase short and limits the maneuver. Once motion settles, each
 * recorded collision goes to ProcessCollision. The collision helpers find which side of a car was
 * struck and add up the damage reductions from its active cards.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Numerics;

namespace Jallalio.CarWars.Services;

public partial class GameService(CardBrowser browser, CarBuilder builder, DiceRoller roller, BotService botService, MarkdownLogger log) : Service, IDisposable
{
    public int MaxRoundCount { get; set; } = 100;

    /// <summary>
    /// Restarted by each Setup, so it times only the most recent simulation.
    /// </summary>
    private Stopwatch Stopwatch { get; } = new();
    
    /// <summary>
    /// Mass the moving car gets for the length of PerformMovement. The turn phase also uses it as
    /// the velocity multiplier: 1000 times the 0.001 s step is 1, so a velocity of (p2 - p1) * 1000
    /// moves the body exactly p2 - p1 in one step.
    /// </summary>
    private const float MovementMass = 1_000.0f;
    private const float MovementDamping = 0.0f;

    private const float DefaultDensity = 1.0f;
    private const float DefaultDamping = 0.0f;

    /// <summary>
    /// Duration of the single settling step at the end of Setup.
    /// </summary>
    private const float NonMovementStepDuration = 0.001f;

    /// <summary>
    /// 1000 increments of 0.001 s make up one simulated second per phase, and i / 10 turns an
    /// increment index into a percentage.
    /// </summary>
    private const int MovementIncrements = 1000;
    private const float MovementStep = 0.001f;

    /// <summary>
    /// A partial frame is drawn every 251st increment, at i + 1 = 251, 502 and 753, so each phase
    /// adds three quarter-weight frames before a full frame.
    /// </summary>
    private const float MovementDraw = 0.25f;
    private const int MovementDrawIncrement = 251;

    private CardBrowser Browser { get; } = browser;
    private CarBuilder Builder { get; } = builder;
    private DiceRoller Roller { get; } = roller;
    private BotService BotService { get; } = botService;

    /// <summary>
    /// Holds the real logger so Setup can switch Log back to it after a Monte Carlo run has
    /// replaced it with the null logger.
    /// </summary>
    private MarkdownLogger MarkdownLogger { get; } = log;
    private IMarkdownLogger Log { get; set; } = log;
        
    public string LogFile => Log.File;
    public void FlushLogFile() => Log.Flush();

    public bool IsMonteCarloMode { get; set; } = false;

    private bool OutputLogExists { get; set; }

    public Simulation.Game? Game { get; private set; }
    private Box2DSharp.Dynamics.World? World { get; set; }

    private ContactListener? ContactListener { get; set; }

    /// <summary>
    /// Both are assigned in Setup and cannot be used before it runs.
    /// </summary>
    private IDrawFrameStepper DrawStepper { get; set; } = null!;
    private IDrawFrameStepper PlayfieldDrawer { get; set; } = null!;
    /// <summary>
    /// Diagonal of the table. A 3 by 4 table gives 5.
    /// </summary>
    private float MaxDistance { get; set; } = 0;

    private string OutputPath { get; set; } = "game.gif";
    public int? RoundLimit { get; set; }

    /// <summary>
    /// The extension check ignores case, so "GAME.GIF" also counts as GIF output.
    /// </summary>
    public bool IsOutputGif => string.Equals(Path.GetExtension(OutputPath), ".gif", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Goes up by one on every Setup call.
    /// </summary>
    private int SimNumber { get; set; } = 0;
    private string SimStartTime { get; set; } = null!;

    /// <summary>
    /// This is built lazily because the card lookup needs the browser and builder; it always
    /// sits under Sides.None.
    /// </summary>
    private Lazy<KeyValuePair<Sides, CardStatus>> HandCannon { get; } = new(() => KeyValuePair.Create(Sides.None, new CardStatus(browser[builder.HandCannon])));

    /// <summary>
    /// Has a single permit, so only one holder at a time.
    /// </summary>
    public SemaphoreSlim SimSemaphore { get; } = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Releases the physics world, which Setup may have replaced several times.
    /// </summary>
    public void Dispose()
    {
        World?.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Prepares one simulation. In order, it picks the logger, builds the world and walls, places
    /// the cars, creates the Game and drawer, and attaches the contact listener. PerformMovement
    /// depends on all of these.
    /// </summary>
    public void Setup(string seed, string path, GameTableSize size, params Simulation.Car[] cars)
    {
        Stopwatch.Restart();
        
        SimNumber++;
        // Monte Carlo runs log nothing: they write through the null logger.
        if (IsMonteCarloMode)
        {
            Log = NullMarkdownLogger.Default;
        }
        else
        {
            Log = MarkdownLogger;
        }
        Log.Setup(seed, path);
        OutputPath = path;

        var table = new Simulation.Table(size);
        var tableSize = table.Size;

        // Derived from the table size by Pythagoras.
        MaxDistance = MathF.Sqrt(tableSize.Width * tableSize.Width + tableSize.Height * tableSize.Height);

        var lower = new Vector2(-tableSize.Width / 2, -tableSize.Height / 2);
        var upper = new Vector2(tableSize.Width / 2, tableSize.Height / 2);

        var bb = new Box2DSharp.Collision.AABB(ref lower, ref upper);

        var gravity = new Vector2(0, 0);
        // Disposing the previous world first stops bodies from an earlier simulation from carrying
        // into this one.
        World?.Dispose();
        World = new Box2DSharp.Dynamics.World(ref gravity);

        DrawStepper = World.GetDebugDrawNullFrameStepper();

        // One static body centred at the origin carries all four walls. The direction pairs point
        // from the centre toward each side.
        var bd = new Box2DSharp.Dynamics.BodyDef() { BodyType = Box2DSharp.Dynamics.BodyType.StaticBody, Position = new(0, 0), UserData = "World" };
        var playground = World.CreateBody(ref bd);
        playground.AddWallOffsetFromCenter(new Simulation.Wall { Label = "bottom" }, tableSize, 0, -1, 1, 0, 8);
        playground.AddWallOffsetFromCenter(new Simulation.Wall { Label = "top" }, tableSize, 0, 1, 1, 0, 8);
        playground.AddWallOffsetFromCenter(new Simulation.Wall { Label = "left" }, tableSize, -1, 0, 0, 1, 8);
        playground.AddWallOffsetFromCenter(new Simulation.Wall { Label = "right" }, tableSize, 1, 0, 0, 1, 8);

        // The shuffle makes car-to-placement assignment random. Each car's position in the
        // shuffled order picks its placement.
        var placements = table.Placements(cars.Length);

        foreach (var c in cars.Shuffle().Indexed())
        {
            var actor = CreateCarForTable(placements, c);
            table.Add(actor);
        }

        Game = new(table);
        // Only GIF output draws real playfield frames. Other outputs use a stepper that draws
        // nothing.
        if (IsOutputGif)
        {
            PlayfieldDrawer = new PlayfieldDrawer(Game, 720, true);
        }
        else
        {
            PlayfieldDrawer = World.GetDebugDrawNullFrameStepper();
        }

        // The callback that collects contacts is set later, once per movement.
        ContactListener = new()
        {
            GameService = this,
            Log = Log
        };
        World.SetContactListener(ContactListener);

        // A step with zero velocity and position iterations updates contacts for the starting
        // positions without solving any motion.
        World.Step(NonMovementStepDuration, 0, 0);
    }

    /// <summary>
    /// Builds the physics body for one car. The solid fixtures (main box, four corner circles,
    /// front and back strips) share density 1, friction 0 and restitution 0, and all carry the car
    /// as user data. The sensor fixtures carry string labels that the contact callback reads.
    /// Size.Height is measured along the body's x axis, which is the direction the car faces.
    /// </summary>
    private Simulation.Actor<Simulation.Car> CreateCarForTable(Placement[] placements, IndexedValue<Simulation.Car> c)
    {
        var bd = new Box2DSharp.Dynamics.BodyDef()
        {
            BodyType = Box2DSharp.Dynamics.BodyType.DynamicBody,
            Position = placements[c.Index].Center,
            Angle = placements[c.Index].Orientation,
            LinearVelocity = Vector2.Zero,
            AngularVelocity = 0,
            LinearDamping = 0,
            AngularDamping = 0,
            GravityScale = 0,
            Bullet = false
        };
        var body = World!.CreateBody(ref bd);

        var rectangle = new Box2DSharp.Collision.Shapes.PolygonShape();
        rectangle.SetAsBox(Simulation.Car.Length / 2, Simulation.Car.Width / 2);

        var fixture = body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        { Shape = rectangle, UserData = c.Value, Density = DefaultDensity, Friction = DefaultDamping, Restitution = 0.0f });

        // The corner radius is a quarter of the car width. A width of 2 gives 0.5.
        var tw = Simulation.Car.Width / 4;
        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        { Shape = new Box2DSharp.Collision.Shapes.CircleShape() { Radius = tw, Position = new(Simulation.Car.Length / 2, Simulation.Car.Width / 2 - tw) }, UserData = c.Value, Density = DefaultDensity, Friction = DefaultDamping, Restitution = 0.0f });

        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        {
            Shape = new Box2DSharp.Collision.Shapes.CircleShape()
            {
                Radius = tw,
                Position = new(c.Value.Size.Height / 2, -(c.Value.Size.Width / 2 - tw))
            },
            UserData = c.Value,
            Density = DefaultDensity,
            Friction = DefaultDamping,
            Restitution = 0.0f
        });

        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        {
            Shape = new Box2DSharp.Collision.Shapes.CircleShape()
            {
                Radius = tw / 2,
                Position = new(-c.Value.Size.Height / 2, c.Value.Size.Width / 2 - tw / 2)
            },
            UserData = c.Value,
            Density = DefaultDensity,
            Friction = DefaultDamping,
            Restitution = 0.0f
        });

        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        {
            Shape = new Box2DSharp.Collision.Shapes.CircleShape()
            {
                Radius = tw / 2,
                Position = new(-c.Value.Size.Height / 2, -(c.Value.Size.Width / 2 - tw / 2))
            },
            UserData = c.Value,
            Density = DefaultDensity,
            Friction = DefaultDamping,
            Restitution = 0.0f
        });

        var frontBody = new Box2DSharp.Collision.Shapes.PolygonShape();
        frontBody.SetAsBox(tw, (c.Value.Size.Width - tw * 2) / 2, new(c.Value.Size.Height / 2, 0), 0);
        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        { Shape = frontBody, UserData = c.Value, Density = DefaultDensity, Friction = DefaultDamping, Restitution = 0.0f });

        var backBody = new Box2DSharp.Collision.Shapes.PolygonShape();
        backBody.SetAsBox(tw / 2, (c.Value.Size.Width - tw) / 2, new(-(c.Value.Size.Height / 2), 0), 0);
        body.CreateFixture(new Box2DSharp.Dynamics.FixtureDef()
        { Shape = backBody, UserData = c.Value, Density = DefaultDensity, Friction = DefaultDamping, Restitution = 0.0f });

        var shape = new Box2DSharp.Collision.Shapes.PolygonShape();
        // The skin sensor wraps the whole car plus a 0.05 margin on each side. With length 4 and
        // width 2, len = 4 + 1 + 0.1 = 5.1 and wid = 2.1.
        var len = Simulation.Car.Length + 2 * tw + 0.1f;
        var wid = Simulation.Car.Width + 0.1f;
        shape.SetAsBox(len / 2, wid / 2, Vector2.Zero, 0);
        body.CreateFixture(new() { Shape = shape, UserData = "skin", IsSensor = true });

        var front = new Box2DSharp.Collision.Shapes.PolygonShape();
        // Thin strips, 0.2 thick, centred on the front and back edges of the skin. Using the
        // numbers above, each spans a height of 2.0.
        front.SetAsBox(0.1f, (wid - .1f) / 2, new(len / 2, 0), 0);
        body.CreateFixture(new() { Shape = front, UserData = "front", IsSensor = true });

        var back = new Box2DSharp.Collision.Shapes.PolygonShape();
        back.SetAsBox(0.1f, (wid - .1f) / 2, new(-len / 2, 0), 0);
        body.CreateFixture(new() { Shape = back, UserData = "back", IsSensor = true });

        var left = new Box2DSharp.Collision.Shapes.PolygonShape();
        // The side strips are shortened by 2 * tw + 0.4 so they stay clear of the front and back
        // strips. With len 5.1 and tw 0.5, each is 3.7 long, centred at y = ±1.05.
        left.SetAsBox((len - (2 * tw + 0.4f)) / 2, 0.1f, new(0, wid / 2), 0);
        body.CreateFixture(new() { Shape = left, UserData = "left", IsSensor = true });

        var right = new Box2DSharp.Collision.Shapes.PolygonShape();
        right.SetAsBox((len - (2 * tw + 0.4f)) / 2, 0.1f, new(0, -wid / 2), 0);
        body.CreateFixture(new() { Shape = right, UserData = "right", IsSensor = true });

        var bumper = new Box2DSharp.Collision.Shapes.PolygonShape();
        var btw = 0.077254250f;
        var bw = Simulation.Car.Width;
        // Sits just ahead of the front strip, whose leading edge is at Size.Height / 2 + tw.
        bumper.SetAsBox(btw / 2, bw / 2, new(c.Value.Size.Height / 2 + tw, 0), 0);
        body.CreateFixture(new() { Shape = bumper, UserData = "bumper", IsSensor = true });

        var toothpick = new Box2DSharp.Collision.Shapes.PolygonShape();
        // A sensor twice Size.Height long that reaches forward of the car. With Size.Height 4 and
        // tw 0.5, it is centred at x = 6.75 and runs from 2.75 to 10.75.
        toothpick.SetAsBox(c.Value.Size.Height * 2 / 2, c.Value.Size.Width / 2, new(c.Value.Size.Height * 1.5f + tw * 1.5f, 0), 0);
        body.CreateFixture(new() { Shape = toothpick, UserData = "tk", IsSensor = true });

        body.GetMassData(out var mass);
        // An idle car is left with zero mass. PerformMovement raises the mass only while this car
        // moves.
        mass.Mass = 0.0f;
        body.SetMassData(ref mass);

        var simBody = new Simulation.Actor<Simulation.Car>()
        {
            Body = body,
            PrimaryFixture = fixture,
            Object = c.Value
        };
        // Links the body back to its actor, so contacts and fixtures can find the car they belong
        // to.
        body.UserData = simBody;

        return simBody;
    }

    /// <summary>
    /// Moves the actor in two phases, forward and then the turn, and returns the movement that
    /// actually happened. If a collision stops the forward phase, the turn is dropped. If it stops
    /// the turn, the maneuver is cut down to the angle reached. Recorded collisions are processed
    /// even when processCollisions is false; that flag only controls whether they stop the motion.
    /// </summary>
    private Simulation.MovementResponse PerformMovement(Simulation.Actor<Simulation.Car> actor, Simulation.MovementResponse response, bool processCollisions = true)
    {
        var movement = response;

        // Unit vector along the car's heading, reversed when speed is negative so the car backs
        // up.
        var velocity = actor.Body.GetAngle().NormalizeRadians().ToNormalVectorFromRadians();
        if (actor.Object.Dashboard.Speed < 0)
        {
            velocity *= -1;
        }

        var size = actor.Object.Size;

        List<Collision>? collisions = null;

        // The closure captures collisions, so a null list after the loops means nothing touched
        // the car.
        var processCallback = (Box2DSharp.Dynamics.Contacts.Contact contact) =>
        {
            // The list is created on the first contact.
            collisions ??= [];

            var fixtureA = contact.FixtureA;
            var fixtureB = contact.FixtureB;

            // Every contact the listener reports (solid fixtures: car bodies and walls) is recorded
            // with its fixtures; sensor labels (both user data values strings) also give a corner.
            if ((fixtureA.UserData is { } a and string sa) && (fixtureB.UserData is { } b and string sb))
            {
                var corner = Collision.Corners.None;
#pragma warning disable CS0184
                if (a is "skin" && b is "front")
                {
                    corner = Collision.Corners.Front;
                }
                else if (a is "skin" && b is "back")
                {
                    corner = Collision.Corners.Back;
                }
                else if (a is "skin" && b is "left")
                {
                    corner = Collision.Corners.Left;
                }
                else if (a is "skin" && b is "right")
                {
                    corner = Collision.Corners.Right;
                }
#pragma warning restore CS0184

                // Each collision stores a description from both fixtures' points of view.
                collisions.Add(new() { FixtureA = fixtureA, FixtureB = fixtureB, Corner = corner, A = sa, B = sb, ContactA = ContactDescription.Describe(fixtureA, fixtureB), ContactB = ContactDescription.Describe(fixtureB, fixtureA) });
            }
            else
            {
                collisions.Add(new() { FixtureA = fixtureA, FixtureB = fixtureB });
            }
        };

        // Replaces the callback left by the previous movement, so only this move's contacts are
        // recorded.
        ContactListener!.ContactCallback = processCallback;

        World!.FreezeBodies();

        // Raised mass and zero damping apply only for this move and are undone after the loops.
        actor.Body.GetMassData(out var mass);
        mass.Mass = MovementMass;
        actor.Body.SetMassData(ref mass);
        actor.Body.LinearDamping = MovementDamping;
        actor.Body.AngularDamping = MovementDamping;

        foreach (var i in Enumerable.Range(0, MovementIncrements))
        {
            // Every other body is stopped before each step, so a collision cannot push a neighbour
            // along.
            foreach (var b in World.NonStaticBodies().Where(b => !ReferenceEquals(b, actor.Body)))
            {
                b.SetLinearVelocity(Vector2.Zero);
                b.SetAngularVelocity(0.0f);
            }

            // Speed is Size.Height per simulated second over 1000 steps of 0.001 s, so an
            // unblocked forward phase covers one Size.Height. A car of height 4 moves 4 units.
            actor.Body.SetLinearVelocity(velocity * actor.Object.Size.Height);
            actor.Body.SetAngularVelocity(0.0f);

            World.Step(MovementStep, 8, 8);

            if ((i + 1) % MovementDrawIncrement == 0)
              PlayfieldDrawer.Next(MovementDraw);

            // On a collision the car keeps the distance already covered, and the result becomes a
            // straight Slight move. At i = 500 the log reports 50%.
            if (processCollisions && collisions?.Any() == true)
            {
                if (i >= 0)
                {
                    using var indent = Log.Indent;
                    Log.Line(() => $"- Movement forward stopped ({i / 10f}%) due to collision.");
                    movement = new() { Direction = Direction.None, Maneuver = Maneuver.Slight, Number = response.Number };
                    break;
                }
                else
                {
                    if (Log.Verbose)
                    {
                        Log.Debug($"- Collision after {i / 10f}% movement forward ignored.");
                    }
                }
            }
        }

        // The turn phase runs only when the forward phase was not blocked, or when collisions are
        // not allowed to stop motion.
        if (!processCollisions || collisions?.Any() != true)
        {
            StabilizeBodies();
            DrawStepper.Next(1.0f);
            PlayfieldDrawer.Next(1.0f);

            // A turn of zero degrees skips the rotation entirely.
            var direction = actor.Object.TurnDegree(response.Direction, response.Maneuver);
            if (direction != 0)
            {
                // Over the phase's one simulated second, the angular velocity in radians per
                // second adds up to the full turn. movementScale is the matching degrees per
                // increment: 45 degrees gives 0.045.
                var rotation = (direction % 360).ToRadians().NormalizeRadians();
                var movementScale = direction / MovementIncrements;

                // Offset toward the front, on a side chosen by the turn's sign. Its rotation at
                // each step sets how the body's position shifts as it turns.
                var center = new Vector2(size.Height / 2, size.Width / (direction >= 0 ? -2 : 2));

                foreach (var i in Enumerable.Range(0, MovementIncrements))
                {
                    foreach (var b in World.NonStaticBodies().Where(b => !ReferenceEquals(b, actor.Body)))
                    {
                        b.SetLinearVelocity(Vector2.Zero);
                        b.SetAngularVelocity(0.0f);
                    }

                    var angle = actor.Body.GetAngle().NormalizeRadians();
                    var rotatedAngle = ((angle.FromRadians() + movementScale) % 360).ToRadians();

                    // With a step of 0.001 s, the velocity moves the body by the change in the
                    // rotated offset while the angle advances by movementScale degrees.
                    var p1 = center.Rotate(angle);
                    var p2 = center.Rotate(rotatedAngle);

                    actor.Body.SetLinearVelocity((p2 - p1) * MovementMass);
                    actor.Body.SetAngularVelocity(rotation);

                    World.Step(MovementStep, 8, 8);

                    if ((i + 1) % MovementDrawIncrement == 0)
                      PlayfieldDrawer.Next(MovementDraw);
                    if (processCollisions && collisions?.Any() == true)
                    {
                        if (i >= 0)
                        {
                            using var indent = Log.Indent;
                            Log.Line(() => $"- Movement {response.Direction.ToNameValue().ToLowerInvariant()} stopped ({i / 10f}%) due to collision.");

                            // Converts the turn into the degrees reached before the collision. A
                            // 90 degree turn stopped at i = 500 gives 45, which DegreeTurn maps
                            // back to a maneuver.
                            var dir = direction * i / MovementIncrements;
                            var m = actor.Object.DegreeTurn(dir);
                            if (m != response.Maneuver)
                            {
                                Log.Line(() => $"- Maneuver limited to **{m.ToNameValue()}**.");
                            }
                            movement = new() { Direction = response.Direction, Maneuver = m, Number = response.Number };
                            break;
                        }
                        else
                        {
                            if (Log.Verbose)
                            {
                                Log.Debug($"- Collision after {i / 10f}% movement {response.Direction.ToNameValue().ToLowerInvariant()} ignored.");
                            }
                        }

                    }
                }
            }
        }
        // The car's temporary mass and damping are undone only after motion settles, and the world
        // settles again with those values restored.
        StabilizeBodies();

        mass.Mass = 0.0f;
        actor.Body.SetMassData(ref mass);
        actor.Body.LinearDamping = DefaultDamping;
        actor.Body.AngularDamping = DefaultDamping;

        StabilizeBodies();

        // Pending removals are handled before the collisions, so the listener's state is up to
        // date when ProcessCollision runs.
        ContactListener.ProcessPendingCollisionRemovals();

        foreach (var collision in collisions ?? Enumerable.Empty<Collision>())
        {
            ProcessCollision(actor, collision);
        }

        DrawStepper.Next(1.0f);
        PlayfieldDrawer.Next(1.0f);

        return movement;
    }

    /// <summary>
    /// Waits for the world to settle and returns how many steps that took. Verbose logs show the
    /// count only when more than one step was needed.
    /// </summary>
    private int StabilizeBodies()
    {
        var steps = WaitUntilStable();

        if (Log.Verbose && steps > 1)
        {
            using var indent = Log.Indent;
            Log.Debug($"- *Stabilized after {steps} steps*.");
        }

        return steps;
    }

    /// <summary>
    /// Builds one 'y' die per unit of speed, after conversion to int, ignoring direction. A speed
    /// of -3 rolls "yyy". A speed of 0 gives no dice and returns null without rolling.
    /// </summary>
    private RollResult? RollForCollision(Simulation.Actor<Simulation.Car> actor)
    {
        var dashboard = actor.Object.Dashboard;
        var request = RollRequest.Parse(new string('y', Math.Abs((int)dashboard.Speed)));

        if (request.TotalDice == 0)
        {
            return null;
        }

        var stats = request.GetQuickStatistics();
        var statsHit = stats.Hit;

        // The log line shows the minimum, maximum and mean hits before the roll.
        Log.Line(() => $"- Rolling {request.ToMarkdownString()} for collision ([{statsHit.Min}, {statsHit.Max}] ~{statsHit.Mean:0.0##} !{Icon.Result.Hit}) ...");
        using (Log.Indent)
        {
            var result = Roller.Roll(request);
            // Results are reordered the same way as maneuver rolls before they are shown.
            var values = ToManeuverResultOrder(request.ToIndexedResult(result.DiceSet));
            DisplayRollResult(result, values);
            return result;
        }
    }



    /// <summary>
    /// Adds up how much the source car's active cards cut collision damage. It returns None if
    /// either car is dead or has no skin. The skin polygons' maximum-separation edge picks the
    /// struck side of the source. Each active card's MovementDrive rules are checked against that
    /// side, and only those with OtherDamage count. They are taken in card Id order, which fixes
    /// the order of the log lines.
    /// </summary>
    private AttackResult PreResolveCollision(Simulation.Actor<Simulation.Car> source, Simulation.Actor<Simulation.Car> other)
    {
        if (!source.Object.IsAlive)
        {
            return AttackResult.None;
        }

        if (!other.Object.IsAlive)
        {
            return AttackResult.None;
        }

        var sourceSkin = source.Body.Skin();
        if (sourceSkin == null)
        {
            return AttackResult.None;
        }

        var otherSkin = other.Body.Skin();
        if (otherSkin == null)
        {
            return AttackResult.None;
        }

        var transformA = sourceSkin.Body.GetTransform();
        var transformB = otherSkin.Body.GetTransform();

        Box2DSharp.Collision.CollisionUtils.FindMaxSeparation(
            out var edgeIndex,
            sourceSkin.Shape as Box2DSharp.Collision.Shapes.PolygonShape,
            ref transformA,
            otherSkin.Shape as Box2DSharp.Collision.Shapes.PolygonShape,
            ref transformB
        );

        var affectedSideA = CollisionCarSidesByEdgeIndex[edgeIndex];

        var defense = source.Object.State.Active()
                .Select(c => new { CardStatus = c.Value, Rules = c.Value.Card.GetRules(RoundSequence.MovementDrive, null) })
                .Select(c => new { c.CardStatus, ResolveCollisionRules(source, affectedSideA, c.Rules).OtherDamage })
                .Where(c => c.OtherDamage.Any())
                .OrderBy(c => c.CardStatus.Card.Id)
                ;

        var damage = AttackResult.None;
        foreach (var rule in defense)
        {
            Log.Line(() => $"**{rule.CardStatus.Card.Name}** reduces damage by *{rule.OtherDamage}*.");
            damage += rule.OtherDamage;
        }

        return damage;
    }

    /// <summary>
    /// Returns false when the other car has no skin. Otherwise it hands the skin fixture to the
    /// fixture-based overload and returns that result.
    /// </summary>
    private bool ResolveCollisionDamage(Simulation.Actor<Simulation.Car> source, Simulation.Actor<Simulation.Car> other, AttackResult damage)
    {
        var otherSkin = other.Body.Skin();
        if (otherSkin == null)
        {
            return false;
        }

        return ResolveCollisionDamage(source, otherSkin, damage);
    }
}
