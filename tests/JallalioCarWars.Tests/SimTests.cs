/*
 * Runs the sim command end to end through Cli.Run and checks exit codes, the Markdown log beside
 * the --out path, GIF frames, the PNG snapshot and the CSV written for several runs. Other tests
 * feed hand-built game records into SimStatistics to check its counts and means. One places two
 * cars by hand to force a ram, and another reaches a private GameService method by reflection to
 * check weapon arc and range.
 */
using System.Numerics;
using System.Reflection;
using System.Text.RegularExpressions;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;
using Jallalio.CarWars.Simulation;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Tests;

public class SimTests
{
    /// <summary>
    /// Two --auto entries on the 2x2 playmat, the shared small setup for the command-line runs.
    /// </summary>
    private static readonly string[] Small = ["--auto", "3", "--auto", "3", "--table", "Playmat2x2"];

    [Fact]
    public void SeededGameWritesTheLogTheGifAndTheSnapshot()
    {
        // A single --auto entry is refused with exit code 1.
        var (code, output) = Cli.Run("sim", "--auto", "3");
        Assert.Equal(1, code);
        Assert.Contains("Two cars or more are needed", output);

        var dir = Directory.CreateTempSubdirectory().FullName;
        (code, output) = Cli.Run(["sim", .. Small, "--seed", "j13", "--max-rounds", "1", "--out", Path.Combine(dir, "g.gif"), "--snapshot", Path.Combine(dir, "s.png")]);
        Assert.Equal(0, code);
        Assert.Contains("Log: " + Path.Combine(dir, "g.md"), output);

        var log = File.ReadAllText(Path.Combine(dir, "g.md"));
        Assert.All(new[] { "### Seed", "j13", "\"Bot A\"", "\"Bot B\"", "## Round 1", "## End of Simulation" }, o => Assert.Contains(o, log));
        using (var gif = Image.Load<Rgba32>(Path.Combine(dir, "g.gif")))
        {
            Assert.True(gif.Frames.Count > 10);
            // The first frame is the drawn table, not a blank picture of one colour.
            var first = gif.Frames.RootFrame;
            // Searches every pixel of the first frame for one that differs from the top-left
            // pixel.
            Assert.Contains(Enumerable.Range(0, first.Height).SelectMany(y => Enumerable.Range(0, first.Width).Select(x => first[x, y])), o => o != first[0, 0]);
        }
        Assert.True(Image.Identify(Path.Combine(dir, "s.png")).Width > 0);
    }

    [Fact]
    public void SameSeedPlaysTheSameGame()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        string[] Play(string name)
        {
            Cli.Run(["sim", .. Small, "--seed", "same", "--max-rounds", "4", "--out", Path.Combine(dir, name)]);
            // Timestamp lines and the Duration line change from run to run, so they are dropped
            // before the two logs are compared.
            return File.ReadAllLines(Path.Combine(dir, name)).Where(o => !Regex.IsMatch(o, @"^\d{4}-\d\d-\d\dT|\*\*Duration\*\*")).ToArray();
        }
        Assert.Equal(Play("a.md"), Play("b.md"));
    }

    [Fact]
    public void RunsPrintTheStatisticsAndWriteACsvRowPerCarPerGame()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        // Three runs with two cars each make 3 × 2 = 6 car-games. The CSV beside mc.gif is
        // expected to hold one more line than that, 7.
        var (code, output) = Cli.Run(["sim", .. Small, "--runs", "3", "--seed", "j14", "--max-rounds", "3", "--out", Path.Combine(dir, "mc.gif")]);
        Assert.Equal(0, code);
        // The statistics table prints a win percentage per car between box-drawing bars.
        Assert.Matches(@"Win \(%\) +│ [\d.]+% +│ [\d.]+% +│", output);

        var rows = File.ReadAllLines(Path.Combine(dir, "mc.csv"));
        Assert.Equal(7, rows.Length);
        // Every CSV line must have the same field count as the first.
        Assert.All(rows, o => Assert.Equal(rows[0].Split(',').Length, o.Split(',').Length));
    }

    [Fact]
    public void StatisticsCountWinsAndAverageOverGames()
    {
        var builder = new CarBuilder(new CardBrowser());
        // Each car gets its own player and team. IsFlipped marks the car that did not win, as the
        // win means below confirm.
        Car NewCar(int number, bool flipped) => new(new BotPlayer { Name = $"P{number}", Number = number, Team = new Team { Name = $"P{number}" } }, Car.Red, builder.ParseToken("tcwbxxxx39e5r36z")) { IsFlipped = flipped };
        GameStatistics Game(int rounds, bool firstWins, float control)
        {
            var (a, b) = (NewCar(1, !firstWins), NewCar(2, firstWins));
            // Only car a gets a control count, TallyF.Seed plus the game's value; car b keeps a
            // new default Records.
            return new GameStatistics { Cars = [a, b], Rounds = rounds, Records = new Dictionary<Car, Records> { [a] = new() { ControlTokenCount = TallyF.Seed + control }, [b] = new() } };
        }

        var statistics = new SimStatistics();
        statistics.Add(Game(4, true, 2));
        statistics.Add(Game(6, true, 1));
        statistics.Add(Game(8, false, 3));

        // (4 + 6 + 8) / 3 = 6.
        Assert.Equal(6, statistics.Rounds.Mean);
        // The three games use new car objects each time, yet the statistics list just players 1
        // and 2.
        Assert.Equal(new[] { 1, 2 }, statistics.Cars.Select(o => o.Player.Number));
        // Player 1 won two of three games, so the count is 3 and the mean 2/3; player 2 won only
        // the third, so 1/3.
        Assert.Equal((3, 2 / 3f), (statistics.Records[SimStat.Win][1].Count, statistics.Records[SimStat.Win][1].Mean));
        Assert.Equal(1 / 3f, statistics.Records[SimStat.Win][2].Mean);
        // The control values 2, 1 and 3 average (2 + 1 + 3) / 3 = 2.
        Assert.Equal(2, statistics.Records[SimStat.LeftoverControl][1].Mean);

        // Adding to the seed tally leaves the next seed empty.
        Tally.Seed.Add(5);
        // A Min of float.MaxValue together with a Count of 0 is the empty state.
        Assert.Equal((0, float.MaxValue), (Tally.Seed.Count, Tally.Seed.Min));
    }

    /// <summary>
    /// Two cars head to head a little more than a car length apart: whichever moves first rams the other.
    /// </summary>
    [Fact]
    public void CarsThatRamRegisterTheCollision()
    {
        using var services = new ServiceCollection().RegisterServices().BuildServiceProvider();
        var game = services.GetRequiredService<GameService>();
        // P1 sits at x = -0.8 facing angle 0 and P2 at x = 0.8 facing π, so they face each other
        // 1.6 apart.
        var (stats, log) = PlaySetUp(game, "ram", new(-0.8f, 0), 0, new(0.8f, 0), MathF.PI);

        Assert.Contains("**COLLISION!!!**", log);
        // Both sums run over the two cars' records.
        Assert.True(stats.Records.Values.Sum(o => o.Collisions) > 0);
        Assert.True(stats.Records.Values.Sum(o => o.CollisionsInitiated) > 0);
    }

    /// <summary>
    /// A front Range 1 weapon is chosen only for a target in its arc and within range; the hand
    /// cannon fires only to the side arcs.
    /// </summary>
    [Fact]
    public void AttacksOutOfRangeOrArcAreNotMade()
    {
        using var services = new ServiceCollection().RegisterServices().BuildServiceProvider();
        // The attacker carries only a front Brushcutter and a Rookie driver; the target is built
        // from the token.
        var (game, browser, builder) = (services.GetRequiredService<GameService>(), services.GetRequiredService<CardBrowser>(), services.GetRequiredService<CarBuilder>());
        var build = new CarConstruction();
        build.Add(Sides.Front, browser[(Id<Card>)"Set3.Brushcutter"]);
        build.Add(Sides.None, browser[(Id<Card>)"Core.RookieDriver"]);
        var cars = new[] { build, builder.ParseToken("tcwbxxxx39e5r36z") }.Select((o, i) => new Car(new BotPlayer { Name = $"P{i}", Number = i, Team = new Team { Name = $"P{i}" } }, Car.Red, o)).ToArray();
        // A fresh temporary folder holds each game's log.
        game.Setup("arc", Path.Combine(Directory.CreateTempSubdirectory().FullName, "g.md"), GameTableSize.Playmat3x3, cars);
        // Table actors are matched back to the cars by reference.
        var (attacker, target) = (game.Game!.Table.Cars.Single(o => o.Object == cars[0]), game.Game.Table.Cars.Single(o => o.Object == cars[1]));
        // Invokes the private ChooseWeaponTarget with the attacker, one target at the given side
        // and distance, and the RookieDriver card. It returns the chosen card id, or null when the
        // result is null.
        string? Weapon(Sides from, float distance) =>
            (((Sides, CardStatus Status, Target)?)typeof(GameService).GetMethod("ChooseWeaponTarget", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(game, [attacker, new[] { new Target { Actor = target, FromSides = from, DistanceToBody = distance } }, browser[(Id<Card>)"Core.RookieDriver"]]))?.Status.Card.Id.ToString();

        // Front at 0.5 is in arc and range; front at 1.5 is out of range; the back side is out of
        // arc; a left target at 1.5 gets Core.HandCannon.
        Assert.Equal("Set3.Brushcutter", Weapon(Sides.Front, 0.5f));
        Assert.Null(Weapon(Sides.Front, 1.5f));
        Assert.Null(Weapon(Sides.Back, 0.5f));
        Assert.Equal("Core.HandCannon", Weapon(Sides.Left, 1.5f));
    }

    /// <summary>
    /// Seeds the shared Random from the seed's MD5 integer and sets up two token-built
    /// standard-rule bots for at most one round. It then moves their bodies to the given positions
    /// and angles, plays, and returns the statistics with the full log text.
    /// </summary>
    private static (GameStatistics, string) PlaySetUp(GameService game, string seed, Vector2 a, float angleA, Vector2 b, float angleB)
    {
        // Seeding comes first so that every later random draw follows from the seed string.
        Static<Random>.Init(() => new Random(seed.ToMD5HashInt32()));
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "g.md");
        var builder = new CarBuilder(new CardBrowser());
        var cars = new[] { 1, 2 }.Select(o => new Car(new BotPlayer { Name = $"P{o}", Number = o, Team = new Team { Name = $"P{o}" }, BotRules = BotRules.Standard }, Car.Red, builder.ParseToken("tcwbxxxx39e5r36z"))).ToArray();
        // Monte Carlo mode is off, and the game is capped at one round.
        game.IsMonteCarloMode = false;
        game.MaxRoundCount = 1;
        game.Setup(seed, path, GameTableSize.Playmat3x3, cars);
        // Set after Setup, so these transforms replace whatever placement Setup made.
        game.Game!.Table.Cars.Single(o => o.Object == cars[0]).Body.SetTransform(a, angleA);
        game.Game!.Table.Cars.Single(o => o.Object == cars[1]).Body.SetTransform(b, angleB);
        var stats = game.Play();
        // Flushing makes the buffered log reach the file before it is read.
        game.FlushLogFile();
        return (stats, File.ReadAllText(path));
    }
}
