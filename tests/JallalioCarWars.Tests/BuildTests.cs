/*
 * Runs the build command through Cli.Run and checks exit codes and printed text, then drives
 * CarConstruction and GameSize directly. A token read from text and the same build read back from
 * its saved .tcwb file must list the same cards. Adding a card asks for its side on standard
 * input. Automatic builds keep within their division's points. Tokens with a wrong checksum,
 * truncated tokens and tokens with disallowed content all exit with code 1.
 */
using System.Text.RegularExpressions;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;

namespace Jallalio.CarWars.Tests;

public class BuildTests
{
    /// <summary>
    /// Used by several tests; BadTokensAreRefused swaps its last three characters for "f3z" so that
    /// its checksum fails.
    /// </summary>
    private const string Token = "tcwb4554xx35d4d87ex35d4d87ex26f7314658a3734bc977rf2z";

    [Fact]
    public void TokenShowsItsCardsAndSavedFileReadsBack()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var (code, output) = Cli.Run("build", Token, "--name", "TestCar", "--save", dir);
        Assert.Equal(0, code);
        Assert.Contains(Token + "/TestCar", output);
        Assert.Contains("Division 5 [5 AP, 20 BP, 5 CP] (Small)", output);
        Assert.Contains("Heavy STEEL PLATE (Set 3)", output);

        var again = Cli.Run("build", Path.Combine(dir, "TestCar.tcwb")).Out;
        // The saving run is compared without its last two lines and the reread without its last
        // one, so the saving run prints exactly one more closing line; every line before that must
        // be identical.
        Assert.Equal(output.Split(Environment.NewLine)[..^2], again.Split(Environment.NewLine)[..^1]);
    }

    [Fact]
    public void AddAsksForTheSide()
    {
        var previous = Console.In;
        // Answers the side prompt with 3, which the prompt lists as Left; the previous reader is
        // restored in finally so later console reads are unaffected.
        Console.SetIn(new StringReader("3" + Environment.NewLine));
        try
        {
            var (code, output) = Cli.Run("build", "tcwbxxxxrbez", "--add", "Set3.Ravager");
            Assert.Equal(0, code);
            Assert.Contains("which side? 1 Front, 2 Back, 3 Left", output);
            Assert.Contains("tcwbxx1cb1xxr58z", output);
        }
        finally
        {
            Console.SetIn(previous);
        }
    }

    [Fact]
    public void AutoBuildStaysWithinItsDivision()
    {
        var (code, output) = Cli.Run("build", "--auto", "5", "--count", "3");
        Assert.Equal(0, code);
        var costs = Regex.Matches(output, @"\[(\d+) AP, (\d+) BP, (\d+) CP\]");
        Assert.Equal(3, costs.Count);
        // Groups 2 and 3 are BP and CP, so each car must stay within Division 5's 20 BP and 5 CP;
        // AP is not checked here.
        Assert.All(costs, o => Assert.True(int.Parse(o.Groups[2].Value) <= 20 && int.Parse(o.Groups[3].Value) <= 5, o.Value));

        // The first token printed must rebuild and show itself again, so automatic builds give
        // readable tokens.
        var token = Regex.Match(output, @"tcwb\w+z").Value;
        Assert.Contains(token, Cli.Run("build", token).Out);
    }

    [Fact]
    public void BadTokensAreRefused()
    {
        Assert.Equal((1, "Invalid build checksum: " + Token[..^3] + "f3z"), Trim(Cli.Run("build", Token[..^3] + "f3z")));
        Assert.Equal((1, "Invalid build: tcwbx"), Trim(Cli.Run("build", "tcwbx")));
        // Two drivers, with a right checksum.
        var (code, output) = Cli.Run("build", $"tcwbxxxx39e539e5r{Crc8.ToCrc8("xxxx39e539e5"):x2}z");
        // The checksum is Crc8 over the token's body, written as two hex digits before the closing
        // z, so only the content rule can cause this failure.
        Assert.Equal(1, code);
        Assert.Contains("is not allowed", output);
    }

    [Fact]
    public void SlotsUniquenessAndBudgetDecideWhatFits()
    {
        var browser = new CardBrowser();
        var (ravager, plate, driver) = (browser[(Id<Card>)"Set3.Ravager"], browser[(Id<Card>)"Set3.HeavySteelPlate"], browser[(Id<Card>)"Core.RookieDriver"]);
        var cc = new CarConstruction();
        Assert.False(cc.IsValid(CardSlotKind.NonMount, ravager));
        cc.Add(Sides.Left, plate);
        Assert.False(cc.IsValid(CardSlotKind.LeftMount, plate));
        Assert.True(cc.IsValid(CardSlotKind.RightMount, plate));
        cc.Add(Sides.None, driver);
        Assert.False(cc.IsValid(CardSlotKind.NonMount, driver));
        // Add throws InvalidOperationException here for the Ravager with no side, matching its
        // NonMount refusal above.
        Assert.Throws<InvalidOperationException>(() => cc.Add(Sides.None, ravager));

        // Division 1's limit replaces the default one; under it the Ravager is refused on the
        // right side, which the plate leaves free.
        var small = new CarConstruction { Limit = GameSize.Division[1] };
        small.Add(Sides.Left, plate);
        Assert.False(small.IsValid(CardSlotKind.RightMount, ravager));
    }

    [Fact]
    public void DivisionsGiveFourBuildPointsEach()
    {
        // Division n gives n AP, 4n BP and n CP, so Division 5 is 5, 20 and 5; Division 5 counts
        // as Small, while 6 and 7 count as Large.
        Assert.Equal((5, 20, 5, GameSizeType.Small), Size(GameSize.Division[5]));
        Assert.Equal((6, 24, 6, GameSizeType.Large), Size(GameSize.Division[6]));
        Assert.Equal((7, 28, 7, GameSizeType.Large), Size(GameSize.Division[7]));
        Assert.Equal("Division 5 [5 AP, 20 BP, 5 CP] (Small)", GameSize.Division[5].ToString());
    }

    private static (int, string) Trim((int Code, string Out) result) => (result.Code, result.Out.Trim());

    private static (int, int, int, GameSizeType) Size(GameSize o) => (o.Armor, o.Build, o.Crew, o.Size);
}
