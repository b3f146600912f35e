using System.Reflection;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;
using Jallalio.CarWars.Simulation;
using Microsoft.Extensions.DependencyInjection;

namespace Jallalio.CarWars.Tests;

public class SimulationRuleTests
{
    /// <summary>
    /// GameService.RollForDefense (Play's defense step, reached here by reflection while Play is out of
    /// the build): a side-specific plate adds its die only on its own side, the driver on every side, and
    /// a card's ExtraDefenseDiceOverride is read.
    /// </summary>
    [Fact]
    public void SideSpecificCardsDefendOnlyTheirSide()
    {
        using var services = new ServiceCollection().RegisterServices().BuildServiceProvider();
        var browser = services.GetRequiredService<CardBrowser>();
        var game = services.GetRequiredService<GameService>();
        Card Get(string id) => browser[(Id<Card>)id];
        var build = new CarConstruction();
        build.Add(Sides.Front, Get("Core.StandardSteelPlate"));
        build.Add(Sides.None, Get("Core.LegendDriver"));
        build.Add(Sides.None, Get("Armory.EMDistortionField"));
        var car = new Car(new BotPlayer { Name = "A", Number = 1, Team = new Team { Name = "A" } }, Car.Red, build);
        var other = new Car(new BotPlayer { Name = "B", Number = 2, Team = new Team { Name = "B" } }, Car.Blue, new CarConstruction());
        game.Setup("seed", Path.Combine(Directory.CreateTempSubdirectory().FullName, "game.md"), GameTableSize.Playmat3x3, car, other);
        var actor = game.Game!.Table.Cars.Single(o => o.Object == car);
        var read = 0;
        string Defend(Sides side)
        {
            typeof(GameService).GetMethod("RollForDefense", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(game, [actor, side, (WeaponCard)Get("Core.HandCannon"), AttackResult.Basic, RollRequest.None, 0, 1f]);
            game.FlushLogFile();
            var text = File.ReadAllText(game.LogFile)[read..];
            read += text.Length;
            return text;
        }

        var front = Defend(Sides.Front);
        var back = Defend(Sides.Back);
        Assert.Contains("for **Standard Steel Plate**", front);
        Assert.DoesNotContain("Standard Steel Plate", back);
        Assert.All(new[] { front, back }, o => Assert.Contains("for **Legend** driver", o));
        Assert.All(new[] { front, back }, o => Assert.Contains("Gaining ![K] for **EM Distortion Field**", o));
    }

    /// <summary>
    /// BotPlayer's maneuver bands match Car.TurnDegree: a target 25 degrees off the nose is nearest
    /// D1 (22.5), 50 degrees nearest D2 (45).
    /// </summary>
    [Fact]
    public void AggressiveBotTurnsByTheNearestManeuverBand()
    {
        using var services = new ServiceCollection().RegisterServices().BuildServiceProvider();
        var game = services.GetRequiredService<GameService>();
        var bot = new BotPlayer { Name = "A", Number = 1, Team = new Team { Name = "A" }, BotRules = BotRules.Aggressive };
        var car = new Car(bot, Car.Red, new CarConstruction());
        var other = new Car(new BotPlayer { Name = "B", Number = 2, Team = new Team { Name = "B" } }, Car.Blue, new CarConstruction());
        game.Setup("seed", Path.Combine(Directory.CreateTempSubdirectory().FullName, "game.md"), GameTableSize.Playmat3x3, car, other);
        var cars = game.Game!.Table.Cars;
        var actor = cars.Single(o => o.Object == car);
        bot.Process(new SequenceRequest { Sequence = SequenceOfPlay.StartOfRound, Actor = actor });
        car.Dashboard.ControlTokenCount = 5;
        Maneuver Turn(float degrees) => bot.Process(new SequenceRequest
        {
            Sequence = SequenceOfPlay.Movement,
            MovementCount = 1,
            Actor = actor,
            Targets = [new Target { Actor = cars.Single(o => o.Object == other), RelativeAngleToBody = degrees.ToRadians(), FromSides = Sides.Left }],
        }).Movement.Maneuver;

        Assert.Equal(Maneuver.D1, Turn(25));
        Assert.Equal(Maneuver.D2, Turn(50));
    }
}
