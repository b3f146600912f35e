/*
 * Joins the arguments into a dice request, rejects text containing characters outside the request
 * syntax, and then parses it. Depending on the options it rolls once and lists each die, prints
 * each icon's mean, deviation and range, or by default prints the probability of every icon
 * outcome as a table.
 */
using Jallalio.CarWars.Services;
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// The exact outcome probabilities of a dice request, one roll, or its statistics.
/// </summary>
[Command("dice", Description = "Show the outcome probabilities of a dice request such as 2R+1Y or \"[2dR] + 3\".")]
public class DiceCommand(DiceRoller roller)
{
    [Argument(0, Description = "Terms [NdC] joined by + or spaces: C is R, Y, G, B, K, W, H, S or X; a bare number adds hits.")]
    public string[] Request { get; set; } = [];

    [Option("--roll", Description = "Roll the dice once.")]
    public bool Roll { get; set; }

    [Option("--stats", Description = "Show the minimum, maximum, mean and standard deviation of each icon.")]
    public bool Stats { get; set; }

    private int OnExecute()
    {
        var text = string.Join(' ', Request);
        // The parser skips what it does not know, so anything but its own syntax is named here.
        var colors = string.Concat(Enum.GetValues<DiceColor>().Select(o => o.ToDisplayValue()));
        // Each distinct character that is not a digit, whitespace, one of + [ ] d D or a character
        // of a colour's display value is collected once. The colour test ignores case, so "2r"
        // passes as well as "2R".
        var unknown = text.Where(o => !char.IsDigit(o) && !char.IsWhiteSpace(o) && !"+[]dD".Contains(o) && !colors.Contains(o, StringComparison.OrdinalIgnoreCase)).Distinct().ToArray();
        // Empty or whitespace-only text is rejected too, with the shorter message.
        if (unknown.Any() || string.IsNullOrWhiteSpace(text))
        {
            Console.Error.WriteLine($"Not a dice request: \"{text}\"" + (unknown.Any() ? $" ('{new string(unknown)}' is not a colour {colors} or part of [NdC] + N)." : "."));
            return 1;
        }

        var request = RollRequest.Parse(text);
        if (Roll)
        {
            var result = roller.Roll(request);
            // Each die is printed as its colour, its value and its side, two spaces apart; a blank
            // icon count prints "no icons".
            Console.WriteLine(Utility.Join(
                request.ToString(),
                request.ToIndexedResult(result.DiceSet).Zip(result.DiceSet, (o, die) => $"{o.Value.Color.ToDisplayValue()}{die} {o.Value.Side.ToDisplayValue()}").Join("  "),
                "= " + (result.IconCount.ToString().NullIfWhitespace() ?? "no icons")));
        }
        else if (Stats)
        {
            var stats = request.GetStatistics();
            Console.WriteLine(request + Environment.NewLine + new[]
            {
                new[] { "icon", "mean ± σ", "range" },
                Row("hit " + Icon.Result.Hit, stats.Hit),
                Row("skid/shield " + Icon.Result.SkidShield, stats.SkidShield),
                Row("wrench " + Icon.Result.Wrench, stats.Wrench),
            }.ToCell(true, Border.Box));
        }
        else
        {
            // Each probability is printed as a percentage with two decimals in the invariant
            // culture, so 0.25 becomes "25.00%". The header row is placed before the outcome rows.
            Console.WriteLine(request + Environment.NewLine + roller.Outcomes(request)
                .Select(o => new[] { o.Key.ToString().NullIfWhitespace() ?? "no icons", o.Value.ToString("0.00%", System.Globalization.CultureInfo.InvariantCulture) })
                .Prepend(["icons", "probability"])
                .ToTable()
                .ToCell(true, Border.Box));
        }
        return 0;
    }

    /// <summary>
    /// Builds one statistics table row: the icon label, then the mean ± deviation text, then the
    /// range text.
    /// </summary>
    private static string[] Row(string icon, Statistics stats) => [icon, stats.MeanStdDevString, stats.RangeString];
}
