/*
 * Runs the dice command through Cli.Run as a user would, and also calls RollRequest and IconCount
 * directly. Outcome rows are scraped from the printed table with a regex into face-to-percentage
 * pairs. The checks therefore depend on the table's "│ face │ n%" layout and on the "mean ±σ │
 * [min, max]" statistics layout.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Jallalio.CarWars.Tests;

public class DiceTests
{
    [Fact]
    public void OneRedDieShowsItsFacesProbabilitiesRollAndStatistics()
    {
        var (code, output) = Cli.Run("dice", "1R");
        Assert.Equal(0, code);
        // The first group is the face label (the first run of non-spaces) and the second is the
        // percentage; invariant culture keeps '.' as the decimal mark on any machine.
        var rows = Regex.Matches(output, @"│ (\S+) +│ ([\d.]+)%").ToDictionary(o => o.Groups[1].Value, o => double.Parse(o.Groups[2].Value, CultureInfo.InvariantCulture));
        // One six-sided die: 50.00, 33.33 and 16.67 percent are 3, 2 and 1 faces of six.
        Assert.Equal(new Dictionary<string, double> { ["1[$]"] = 50.00, ["1[*]"] = 33.33, ["1[X]"] = 16.67 }, rows);

        // --roll prints the die as R[n] with n from 1 to 6, then a line "= 1[icon]"; line endings
        // are normalised so the \n in the pattern also matches CRLF output.
        Assert.Matches(@"R\[[1-6]\] .*\n= 1\[[*$X]\]", Cli.Run("dice", "1R", "--roll").Out.ReplaceLineEndings("\n"));
        // A flat bonus adds its hits to every outcome, as it does to a roll.
        Assert.Contains("│ 2[*] 1[$] │ 50.00%", Cli.Run("dice", "2 + 1R").Out);
        Assert.Contains("0.500 ±0.500", Cli.Run("dice", "1R", "--stats").Out);
        // Independent dice: 2R+1Y hits have mean 2/3 + 5/6 and variance 2 × 2/9 + 17/36, so σ is 0.957.
        Assert.Contains("1.500 ±0.957", Cli.Run("dice", "2R+1Y", "--stats").Out);
        // The range starts at the fewest icons a roll shows, and a flat bonus is in every statistic,
        // with or without dice.
        Assert.Contains("1.000 ±0.000 │   [1, 1]", Cli.Run("dice", "1H", "--stats").Out);
        // 2 + 1R: the die adds a hit a third of the time, so the mean is 2 + 1/3 = 2.333, σ is
        // √(1/3 × 2/3) = 0.471, and the range is [2, 3].
        Assert.Contains("2.333 ±0.471 │   [2, 3]", Cli.Run("dice", "2 + 1R", "--stats").Out);
        // Only a flat bonus and no dice still succeeds, giving the single outcome 2 with σ 0.
        var bonusOnly = Cli.Run("dice", "2", "--stats");
        Assert.Equal(0, bonusOnly.Code);
        Assert.Contains("2.000 ±0.000 │   [2, 2]", bonusOnly.Out);
        // GetQuickStatistics returns the hit minimum, maximum and mean directly; the float mean is
        // compared exactly with 2 + 1/3f.
        var quick = RollRequest.Parse("2 + 1R").GetQuickStatistics().Hit;
        Assert.Equal((2, 3, 2 + 1 / 3f), (quick.Min, quick.Max, quick.Mean));
    }

    [Fact]
    public void ParseTakesBracketsCountsFlatHitsAndMergesColours()
    {
        // ToString writes the flat hits first as n[*] and the dice after them as [ndC], whatever
        // order the input used.
        Assert.Equal("3[*] + [2dR]", RollRequest.Parse("[2dR] + 3").ToString());
        // Colour letters are case-insensitive, a bare letter counts as one die, and a repeated
        // colour merges: 2R + r becomes 3dR.
        Assert.Equal("[3dR] + [1dY]", RollRequest.Parse("1y 2R+r").ToString());
        // Brackets and the 'd' are optional.
        Assert.Equal("[1dG] + [1dK]", RollRequest.Parse("[dk] g").ToString());
        // Plus holds the flat bonus apart from the dice.
        Assert.Equal(2, RollRequest.Parse("2 + 1W").Plus);
    }

    [Fact]
    public void OffsetPatternStaysInItsRange()
    {
        // Each pattern is drawn 50 times so that any variation between calls is covered;
        // OffsetPattern(n) stays within 0 to n − 1.
        Assert.All(Enumerable.Range(0, 50).SelectMany(_ => 2.OffsetPattern(2)), o => Assert.InRange(o, 0, 1));
        Assert.All(Enumerable.Range(0, 50).SelectMany(_ => 3.OffsetPattern(3)), o => Assert.InRange(o, 0, 2));
    }

    [Fact]
    public void MalformedRequestIsNamedAndFails()
    {
        // An unknown colour letter gives exit code 1 and a message naming the letter.
        var (code, output) = Cli.Run("dice", "2Q");
        Assert.Equal(1, code);
        Assert.Contains("'Q' is not a colour", output);
    }

    [Fact]
    public void IconCountParsesTargetsAndMatchesOrMore()
    {
        // A bare icon counts as one, so "X" is one wrench; the fields are cast to int for the
        // tuple comparison.
        var target = IconCount.Parse("2* 1$ X");
        Assert.Equal((2, 1, 1), ((int)target.Hit, (int)target.SkidShield, (int)target.Wrench));
        Assert.Equal(2, IconCount.Parse("2d").Hit);
        // IsMatchOrMore holds when every icon count is at least the target's; 3* 1$ without a
        // wrench fails the target's 1X.
        Assert.True(IconCount.Parse("3* 1$ 1X").IsMatchOrMore(target));
        Assert.False(IconCount.Parse("3* 1$").IsMatchOrMore(target));
        // An empty string and null both parse to a count with nothing in it.
        Assert.True(IconCount.Parse("").IsNone);
        Assert.True(IconCount.Parse(null).IsNone);
    }
}
