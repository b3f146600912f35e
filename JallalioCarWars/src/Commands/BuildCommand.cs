/*
 * Turns the command line into a sequence of car constructions, random ones from --auto first, then
 * builds parsed from tokens and from the token lines of .tcwb files, and for each applies --name
 * and every --add card before printing its label, token, cost and guide table. After that it
 * optionally prints the text layout, draws a PNG and saves a .tcwb file, in that order. With no
 * builds but --add given, a single empty construction is created so cards can be added to it.
 * ArgumentException and InvalidOperationException print their message on standard error and give
 * exit code 1.
 */
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// Reads, checks, shows, saves, edits and auto-builds cars.
/// </summary>
[Command("build", Description = "Read car builds (tokens or .tcwb files), show their cost and cards, save, edit or auto-build them.")]
public class BuildCommand(CardBrowser browser, CarBuilder builder, AutoBuild autoBuild, Renderer renderer) : FilterCommand
{
    [Argument(0, Description = "Build tokens (tcwb…z[/name]) or .tcwb files.")]
    public string[] Builds { get; set; } = [];

    [Option("--text", Description = "Show the card layout as text.")]
    public bool Text { get; set; }

    [Option("--name", Description = "Set the build's name.")]
    public string? Name { get; set; }

    [Option("--save", Description = "Write each build to <dir>/<name>.tcwb.")]
    public string? Save { get; set; }

    [Option("--add", Description = "Add a card by id or code, asking for the side when there is a choice.")]
    public string[]? Add { get; set; }

    [Option("--auto", Description = "Create random builds within this division (1-20).")]
    public int? Auto { get; set; }

    [Option("--count", Description = "How many builds --auto creates.")]
    public int Count { get; set; } = 1;

    [Option("--weight", Description = "Card weights for --auto as wildcard:factor;...")]
    public string[]? Weight { get; set; }

    [Option("--weight-by-number-per-color", Description = "Weight cards by their number per colour.")]
    public bool WeightByNumberPerColor { get; set; }

    [Option("--weight-by-point-cost-squared", Description = "Weight cards by their point cost plus one, squared.")]
    public bool WeightByPointCostSquared { get; set; }

    [Option("--ignore-number-per-color-limit", Description = "Allow more copies than the number per colour.")]
    public bool IgnoreNumberPerColorLimit { get; set; }

    [Option("--binder", Description = "Fill the 16 binder slots once.")]
    public bool Binder { get; set; }

    [Option("--verbose", Description = "Tell each choice --auto makes.")]
    public bool Verbose { get; set; }

    [Option("--render", Description = "Draw each build's cards into this PNG.")]
    public string? Render { get; set; }

    [Option("--binder-layout", Description = "Draw the build in its binder layout when it has one.")]
    public bool BinderLayout { get; set; }

    [Option("--caption", Description = "Put the build's name and cost above the image.")]
    public bool Caption { get; set; }

    [Option("--printable", Description = "Draw the cards for printing, without their shading.")]
    public bool Printable { get; set; }

    [Option("--bg", Description = "The image's background colour (hex).")]
    public string? Bg { get; set; }

    private int OnExecute()
    {
        try
        {
            // The sequence is lazy: AutoCreate and ParseToken run inside the foreach, so a failing
            // build stops the loop after earlier builds were already printed. With no builds and
            // no --add, DefaultIfEmpty yields null, WhereNotNull drops it, and the command prints
            // nothing and returns 0.
            var builds = (Auto is { } division ? Enumerable.Range(0, Count).Select(_ => AutoCreate(division)) : [])
                .Concat(Builds.SelectMany(o => o.EndsWith(".tcwb", StringComparison.OrdinalIgnoreCase) ? CarConstruction.TokensFromFile(o) : [o]).Select(builder.ParseToken))
                .DefaultIfEmpty(Add is null ? null : new CarConstruction())
                .WhereNotNull();
            foreach (var cc in builds)
            {
                if (Name is not null) cc.SetName(Name);
                // AddCard runs for each --add value in order, and its messages are printed before
                // the build's summary line.
                foreach (var message in (Add ?? []).SelectMany(o => AddCard(cc, o)))
                {
                    Console.WriteLine(message);
                }
                Console.WriteLine(Utility.Join(cc.GetLabelWithFallbackName(), cc.ToToken(), cc.GetCost().ToString(), builder.ToVehicleGuideTableText(cc, false)));
                if (Text) Console.WriteLine(builder.ToTextDisplay(cc, false, TechDisplay.None, false).Join());
                if (Render is not null)
                {
                    // With no --bg, the ?. passes null to the renderer.
                    renderer.Render(cc, false, TechDisplay.None, BinderLayout, Caption, Bg?.X(SixLabors.ImageSharp.Color.ParseHex), Render, Printable);
                    Console.WriteLine("Wrote " + Render);
                }
                if (Save is not null)
                {
                    var path = Path.Combine(Save, cc.ToFileName() + ".tcwb");
                    // The save directory is created first, so --save may name a directory that
                    // does not exist yet.
                    Directory.CreateDirectory(Save);
                    File.WriteAllLines(path, builder.ToFileContentLines(cc, false));
                    Console.WriteLine("Saved " + path);
                }
            }
            return 0;
        }
        catch (Exception e) when (e is ArgumentException or InvalidOperationException)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    private CarConstruction AutoCreate(int division)
    {
        // An unknown division, such as 0 or 21, throws ArgumentException, which OnExecute turns
        // into exit code 1.
        if (!GameSize.Division.TryGetValue(division, out var size)) throw new ArgumentException($"No division {division}: divisions run from 1 to 20.");
        // autoBuild is the single injected instance, so every option is copied onto it again
        // before each build it creates.
        autoBuild.Verbose = Verbose;
        autoBuild.Out = Console.WriteLine;
        autoBuild.Weight = Weight;
        autoBuild.WeightByNumberPerColor = WeightByNumberPerColor;
        autoBuild.WeightByPointCostSquared = WeightByPointCostSquared;
        autoBuild.IgnoreNumberPerColorLimit = IgnoreNumberPerColorLimit;
        autoBuild.IsBinderBuild = Binder;
        // Without filter options AutoBuild keeps its own defaults (incomplete and custom cards left out).
        if (Search is not null || Ignore is not null || ExcludeIncomplete || IncludeCustom)
            autoBuild.FilterOptions.Value = new FilterOptions { Search = Search, Ignore = Ignore, ExcludeIncomplete = ExcludeIncomplete, IncludeCustom = IncludeCustom };
        return autoBuild.AutoCreateCarConstruction(size);
    }

    /// <summary>
    /// Adds the card by id or code; when it fits more than one side, asks which one (a number).
    /// </summary>
    private IEnumerable<string> AddCard(CarConstruction cc, string idOrCode)
    {
        // A lookup whose Id is default counts as a miss; the text is then tried again as an
        // Id<Card>, and only if that also gives a default Id is the card reported missing.
        var card = browser[idOrCode].NullIf(o => o.Id == default) ?? browser[(Id<Card>)idOrCode];
        if (card.Id == default) throw new ArgumentException($"No card with the id or code \"{idOrCode}\".");
        // The callback lists the sides numbered from 1 and reads the answer: with two sides, "2"
        // picks options[1], while "0", "3" or a non-number gives null. The task is waited on
        // synchronously, and a null result gives no messages.
        return builder.AddCard(cc, card, (options, name) => Task.FromResult(
            Prompt.GetString($"{card.NameTitleString}: which side? " + string.Join(", ", options.Select((o, i) => $"{i + 1} {name(o)}")) + ":")
                .X(o => int.TryParse(o, out var i) && i >= 1 && i <= options.Length ? new[] { options[i - 1] } : null)))
            .GetAwaiter().GetResult() ?? [];
    }
}
