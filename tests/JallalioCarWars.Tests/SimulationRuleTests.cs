/*
 * Builds small car setups on a 3x3 playmat through a fresh service provider and drives single
 * GameService steps, reading back only the log text each step added. The checks cover side-limited
 * defence cards, a collision while driving, being stuck between two walls and the bot's choice of
 * turn band. Step keeps a running offset into one log file, so calls must follow Setup on the same
 * GameService. xUnit disposes the provider after each test.
 */
using System.Numerics;
using System.Reflection;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;
using Jallalio.CarWars.Simulation;
using Microsoft.Extensions.DependencyInjection;

namespace Jallalio.CarWars.Tests;

/// <summary>
/// GameService's private steps that Play() calls, reached by reflection.
/// </summary>
public class SimulationRuleTests : IDisposable
{
    private readonly ServiceProvider services = new ServiceCollection().RegisterServices().BuildServiceProvider();
    /// <summary>
    /// Setup and Step resolve this separately, so the tests depend on both receiving the same
    /// instance.
    /// </summary>
    private GameService Service => services.GetRequiredService<GameService>();
    /// <summary>
    /// Number of log characters already returned by Step.
    /// </summary>
    private int read;

    public void Dispose() => services.Dispose();

    /// <summary>
    /// The id string is cast to Id&lt;Card&gt; for the browser lookup.
    /// </summary>
    private Card Get(string id) => services.GetRequiredService<CardBrowser>()[(Id<Card>)id];

    private static Car NewCar(string name, int number, CarConstruction build, BotRules rules = default) =>
        new(new BotPlayer { Name = name, Number = number, Team = new Team { Name = name }, BotRules = rules }, Car.Red, build);

    private IReadOnlyList<Actor<Car>> Setup(params Car[] cars)
    {
        Service.Setup("seed", Path.Combine(Directory.CreateTempSubdirectory().FullName, "game.md"), GameTableSize.Playmat3x3, cars);
        // Actors come back in the same order as the cars passed in.
        return cars.Select(o => Service.Game!.Table.Cars.Single(oo => oo.Object == o)).ToArray();
    }

    /// <summary>
    /// Calls the private step and returns what it added to the log.
    /// </summary>
    private string Step(string method, params object[] arguments)
    {
        typeof(GameService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Service, arguments);
        Service.FlushLogFile();
        // Flush first so the whole log is on disk, then slice from the saved offset. For example,
        // with read at 100 and a 160-character file, the 60 new characters are returned and read
        // becomes 160.
        var text = File.ReadAllText(Service.LogFile)[read..];
        read += text.Length;
        return text;
    }

    [Fact]
    public void SideSpecificCardsDefendOnlyTheirSide()
    {
        var build = new CarConstruction();
        build.Add(Sides.Front, Get("Core.StandardSteelPlate"));
        build.Add(Sides.None, Get("Core.LegendDriver"));
        build.Add(Sides.None, Get("Armory.EMDistortionField"));
        var actor = Setup(NewCar("A", 1, build), NewCar("B", 2, new CarConstruction()))[0];
        // Rolls defence for one side against a basic hand cannon hit; only the side changes
        // between the calls.
        string Defend(Sides side) => Step("RollForDefense", actor, side, (WeaponCard)Get("Core.HandCannon"), AttackResult.Basic, RollRequest.None, 0, 1f);

        var front = Defend(Sides.Front);
        var back = Defend(Sides.Back);
        Assert.Contains("for **Standard Steel Plate**", front);
        // The front-only plate shows in the front roll alone, while the driver and the field,
        // added with Sides.None, show in both.
        Assert.DoesNotContain("Standard Steel Plate", back);
        Assert.All(new[] { front, back }, o => Assert.Contains("for **Legend** driver", o));
        Assert.All(new[] { front, back }, o => Assert.Contains("Gaining ![K] for **EM Distortion Field**", o));
    }

    /// <summary>
    /// A car driving into another stops, both roll into the collision, and the mover's bumper spikes
    /// (RuleResult.CollisionOnSide on its front) add their damage.
    /// </summary>
    [Fact]
    public void DrivingIntoACarIsACollision()
    {
        var build = new CarConstruction();
        build.Add(Sides.None, Get("Set1.BumperSpikes"));
        build.Add(Sides.None, Get("Core.RookieDriver"));
        var other = new CarConstruction();
        other.Add(Sides.None, Get("Core.RookieDriver"));
        var cars = Setup(NewCar("A", 1, build), NewCar("B", 2, other));
        var position = cars[0].Body.GetPosition();
        var angle = cars[0].Body.GetAngle();
        // B is placed 1.3 car lengths ahead of A along A's heading and turned 90°, so A's forward
        // move reaches it.
        cars[1].Body.SetTransform(position + angle.ToNormalVectorFromRadians() * 1.3f * Car.Length, angle + MathF.PI / 2);

        // A moves forward with a slight maneuver and no direction, toward B.
        var log = Step("PerformMovement", cars[0], new MovementResponse { Direction = Direction.None, Maneuver = Maneuver.Slight }, true);

        Assert.Contains("Movement forward stopped", log);
        Assert.Contains("Processing", log);
        Assert.Contains("**Bumper Spikes**", log);
    }

    /// <summary>
    /// A car turning off the top wall while it already touches the right wall is stuck, and pays one
    /// control token of its three.
    /// </summary>
    [Fact]
    public void StuckWhileTurningOffAWallPaysOneControlToken()
    {
        var actor = Setup(NewCar("A", 1, new CarConstruction()), NewCar("B", 2, new CarConstruction()))[0];
        // World is a private property, read by reflection so the wall fixtures can be searched.
        var world = (Box2DSharp.Dynamics.World)typeof(GameService).GetProperty("World", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Service)!;
        // Exactly one fixture must carry the Wall labelled "top" as its user data.
        var top = world.Bodies().SelectMany(o => o.Fixtures()).Single(o => o.UserData is Wall { Label: "top" });
        // The car is moved to x = Width / 2 − 0.4, y = 0, with angle 0, before the reposition.
        actor.Body.SetTransform(new Vector2(Table.Playmat3x3.Width / 2 - 0.4f, 0), 0);
        actor.Object.Dashboard.ControlTokenCount = 3;

        // Repositions off the top wall by a quarter turn, π/2.
        var log = Step("PerformWallReposition", actor, MathF.PI / 2, top);

        Assert.Contains("**STUCK!**", log);
        // Three tokens minus the one paid leaves 2, and the log reports the same count.
        Assert.Equal(2, actor.Object.Dashboard.ControlTokenCount);
        Assert.Contains("![2] remain.", log);
    }

    /// <summary>
    /// BotPlayer's maneuver bands match Car.TurnDegree: a target 25 degrees off the nose is nearest
    /// D1 (22.5), 50 degrees nearest D2 (45).
    /// </summary>
    [Fact]
    public void AggressiveBotTurnsByTheNearestManeuverBand()
    {
        var car = NewCar("A", 1, new CarConstruction(), BotRules.Aggressive);
        var cars = Setup(car, NewCar("B", 2, new CarConstruction()));
        // The start-of-round request goes first, before any movement request.
        car.Player.Process(new SequenceRequest { Sequence = SequenceOfPlay.StartOfRound, Actor = cars[0] });
        // Set after the start-of-round step, so this is the value the movement choice sees.
        car.Dashboard.ControlTokenCount = 5;
        // Sends one movement request with a single target at the given angle off the nose and
        // returns only the chosen maneuver.
        Maneuver Turn(float degrees) => car.Player.Process(new SequenceRequest
        {
            Sequence = SequenceOfPlay.Movement,
            MovementCount = 1,
            Actor = cars[0],
            Targets = [new Target { Actor = cars[1], RelativeAngleToBody = degrees.ToRadians(), FromSides = Sides.Left }],
        }).Movement.Maneuver;

        // 25° is 2.5 from 22.5 but 20 from 45, so D1 is chosen; 50° is 5 from 45 but 27.5 from
        // 22.5, so D2 is chosen.
        Assert.Equal(Maneuver.D1, Turn(25));
        Assert.Equal(Maneuver.D2, Turn(50));
    }
}
