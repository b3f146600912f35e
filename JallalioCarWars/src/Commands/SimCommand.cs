/*
 * Builds the cars, random ones per --auto and then tokens and .tcwb lines, seeds the shared random
 * source from --seed, and hands them to the injected GameService. Without --runs it plays one
 * game, writing the GIF, the Markdown log and an optional PNG snapshot, and reports the outcome.
 * With --runs it plays that many games with the same builds, collects each game's stats in
 * SimStatistics and prints per-car means. MaxRoundCount and IsMonteCarloMode are set before any
 * Setup, and Setup comes before each Play.
 */
using System.ComponentModel.DataAnnotations;
using Jallalio.CarWars.Services;
using Jallalio.CarWars.Simulation;
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// Plays bot cars against each other, once with the GIF and the Markdown log, or many
/// times for the statistics.
/// </summary>
[Command("sim", Description = "Play bot cars against each other: writes the GIF, the Markdown log beside it and a snapshot, or plays many games for statistics.")]
public class SimCommand(CarBuilder builder, AutoBuild autoBuild, GameService game, Renderer renderer)
{
    /// <summary>
    /// Colours are handed out by car index and wrap round, so a ninth car is red again.
    /// </summary>
    private static readonly System.Drawing.Color[] Colors = [Car.Red, Car.Blue, Car.Yellow, Car.Green, Car.Orange, Car.Purple, Car.Brown, Car.Gray];

    [Argument(0, Description = "Build tokens (tcwb…z[/name]) or .tcwb files, one car each.")]
    public string[] Builds { get; set; } = [];

    [Option("--auto", Description = "Add a random car of this division (1-20); give it once per car.")]
    public int[] Auto { get; set; } = [];

    [Option("--out", Description = "The game's GIF; the Markdown log (.md) and the CSV of --runs go beside it.")]
    public string Out { get; set; } = "game.gif";

    [Option("--table", Description = "Playmat3x3 or Playmat2x2.")]
    public GameTableSize Table { get; set; } = GameTableSize.Playmat3x3;

    [Option("--seed", Description = "Any text; the same seed and cars play the same game.")]
    public string? Seed { get; set; }

    [Option("--max-rounds", Description = "Stop after this many rounds."), Range(1, int.MaxValue)]
    public int MaxRounds { get; set; } = 100;

    [Option("--snapshot", Description = "Draw the final table to this PNG.")]
    public string? Snapshot { get; set; }

    [Option("--runs", Description = "Play this many games (no log or GIF) and print the statistics; a CSV row per car per game."), Range(1, int.MaxValue)]
    public int? Runs { get; set; }

    private int OnExecute()
    {
        try
        {
            // Without --seed a random number's text becomes the seed, so the game can still be
            // replayed with it. Because the Random is built from the seed's MD5-based integer, the
            // same text always gives the same number sequence.
            Seed ??= Random.Shared.Next().ToString();
            Static<Random>.Init(() => new Random(Seed.ToMD5HashInt32()));

            var builds = Auto.Select(AutoCreate)
                .Concat(Builds.SelectMany(o => o.EndsWith(".tcwb", StringComparison.OrdinalIgnoreCase) ? CarConstruction.TokensFromFile(o) : [o]).Select(builder.ParseToken))
                .ToArray();
            // For example, a single --auto and no tokens gives one build, which is rejected.
            if (builds.Length < 2)
            {
                Console.Error.WriteLine("Two cars or more are needed: give build tokens or .tcwb files, or --auto <division> once per car.");
                return 1;
            }

            // GetFullPath gives a bare name such as "game.gif" a directory; GetDirectoryName of
            // the bare name alone would be empty, and CreateDirectory rejects an empty path.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Out))!);
            game.MaxRoundCount = MaxRounds;
            game.IsMonteCarloMode = Runs is not null;
            return Runs is { } runs ? PlayMany(builds, runs) : PlayOne(builds);
        }
        catch (Exception e) when (e is ArgumentException or InvalidOperationException or IOException)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    private int PlayOne(CarConstruction[] builds)
    {
        // Cars(builds) creates fresh cars, so no state carries over from an earlier game.
        game.Setup(Seed!, Out, Table, Cars(builds));
        var stats = game.Play();
        // The log is flushed before its path is reported below.
        game.FlushLogFile();

        var alive = stats.Cars.Where(o => o.IsAlive).ToArray();
        // The round limit is checked first. A finished game can have no car left, or several
        // survivors, which are then listed together.
        Console.WriteLine(!game.IsGameOver ? $"No winner after {stats.Rounds} rounds (the round limit)."
            : alive.Length == 0 ? $"No car is left after {stats.Rounds} rounds."
            : $"Winner: {Utility.Join(alive.Select(o => o.ToString()), ", ")} after {stats.Rounds} rounds.");
        if (game.IsOutputGif)
            Console.WriteLine("GIF: " + Out);
        Console.WriteLine("Log: " + game.LogFile);

        if (Snapshot is not null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Snapshot))!);
            // game.Game is set by the Setup above.
            renderer.Render(game.Game!, Snapshot, true, true);
            Console.WriteLine("Snapshot: " + Snapshot);
        }
        return 0;
    }

    private int PlayMany(CarConstruction[] builds, int runs)
    {
        var statistics = new SimStatistics();
        // KeepAwake stays in scope for the whole loop of games.
        using (new KeepAwake())
        {
            for (var i = 0; i < runs; i++)
            {
                // A .csv path: no GIF per game, and Play() writes its CSV rows to it.
                game.Setup(Seed!, Path.ChangeExtension(Out, ".csv"), Table, Cars(builds));
                statistics.Add(game.Play());
            }
        }

        var cars = statistics.Cars.ToArray();
        Console.WriteLine($"{runs} games, {statistics.Rounds.Mean:0.0} rounds on average.");
        foreach (var car in cars)
            Console.WriteLine($"{car.Player.Name}: {car.CarInfo} {car.Build.ToToken()}");
        // One row per SimStat in its set order and one column per car, under a header of car names
        // after an empty corner cell. Stats whose display ends in "(%)" print as percentages
        // (0.125 becomes "12.5%"), others with two decimals, and a missing or empty tally prints
        // "-".
        Console.WriteLine(Enum<SimStat>.OrderedValues
            .Select(stat => cars.Select(car => statistics.Records.GetValueOrDefault(stat)?.GetValueOrDefault(car.Player.Number) is { Count: > 0 } tally
                    ? tally.Mean.ToString(Enum<SimStat>.Display[stat].EndsWith("(%)") ? "0.0%" : "0.00")
                    : "-")
                .Prepend(Enum<SimStat>.Display[stat]))
            .Prepend(cars.Select(o => o.Player.Name).Prepend(""))
            .ToTable()
            .ToCell(collapsed: true, Border.Box));
        return 0;
    }

    /// <summary>
    /// This is the same division check as BuildCommand, but without copying any options onto
    /// autoBuild.
    /// </summary>
    private CarConstruction AutoCreate(int division) =>
        GameSize.Division.TryGetValue(division, out var size)
            ? autoBuild.AutoCreateCarConstruction(size)
            : throw new ArgumentException($"No division {division}: divisions run from 1 to 20.");

    /// <summary>
    /// A fresh car per build for each game: a standard bot on its own team, in its own colour. Bots
    /// are named by letter, as the pictures number the cars by their seats at the table.
    /// </summary>
    private static Car[] Cars(CarConstruction[] builds) => builds
        .Select((o, i) => new Car(new BotPlayer { Name = $"Bot {(char)('A' + i)}", Number = i + 1, Team = new Team { Name = $"Bot {(char)('A' + i)}" }, BotRules = BotRules.Standard }, Colors[i % Colors.Length], o))
        .ToArray();
}
