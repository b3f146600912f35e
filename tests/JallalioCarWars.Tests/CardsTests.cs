/*
 * Checks the cards command's output through Cli.Run, and the CardBrowser and wildcard helpers
 * directly. It covers wildcard search and ignore filters on card ids, free-text search that needs
 * every word, and the detailed, rules and damage views. It also checks the messages a card filter
 * writes, with counts spelled as words.
 */
using Jallalio.CarWars.Services;

namespace Jallalio.CarWars.Tests;

public class CardsTests
{
    [Fact]
    public void SearchAndIgnoreFilterTheCatalogueById()
    {
        // --search keeps ids matching Set3.* and --ignore then drops those ending in Plate, so
        // neither a Core card nor a plate is shown.
        var (code, output) = Cli.Run("cards", "--search", "Set3.*", "--ignore", "*Plate");
        Assert.Equal(0, code);
        Assert.Contains("RAVAGER", output);
        Assert.DoesNotContain("PLATE", output);
        Assert.DoesNotContain("Core", output);
    }

    [Fact]
    public void DetailShowsTheWholeTextCard()
    {
        var lines = Cli.Run("cards", "hand", "cannon", "--detail", "--code").Out.TrimEnd().Split(Environment.NewLine);
        // With trailing whitespace cut, the detailed card and its code fill 22 lines: the card
        // name is on the second line and the bracketed code on the next to last.
        Assert.Equal(22, lines.Length);
        Assert.Contains("HAND CANNON", lines[1]);
        Assert.Contains("[42d7]", lines[^2]);
    }

    [Fact]
    public void RulesArePrintedByPhase()
    {
        var output = Cli.Run("cards", "--search", "Set3.*", "--rules").Out;
        Assert.Contains("TAKE CONTROL", output);
        Assert.Contains("+ 4 [A]", output);
        // A card without phase rules says so.
        var (code, none) = Cli.Run("cards", "ravager", "--rules");
        Assert.Equal((0, "No rules."), (code, none.Trim()));
    }

    [Fact]
    public void DamageShowsTheTwelveInternalDamageCards()
    {
        var output = Cli.Run("cards", "--damage").Out;
        // Each card box starts with one ┌, so the number of pieces less one is the number of cards
        // shown.
        Assert.Equal(12, output.Split('┌').Length - 1);
        Assert.Contains(@"\A1\", output);
        Assert.Contains(@"\B6\", output);
    }

    [Fact]
    public void WildcardsAreAnchoredAndIgnoreCase()
    {
        // Matching ignores case and must cover the whole id: ? stands for one character and * for
        // any run, so a prefix alone does not match.
        Assert.True("set3.ravager".AsWildcardMatch()("Set3.Ravager"));
        Assert.True("*Plate".AsWildcardMatch()("Set3.HeavySteelPlate"));
        Assert.True("Set?.Ravager".AsWildcardMatch()("Set3.Ravager"));
        Assert.False("Set3.Rav".AsWildcardMatch()("Set3.Ravager"));
        Assert.False("Core".AsWildcardMatch()("Core.HandCannon"));
    }

    [Fact]
    public void TableRowWithNoCellsRendersNothing() => Assert.Equal("", Array.Empty<string>().ToSingleCellRow());

    [Fact]
    public void FreeTextNeedsEveryWord()
    {
        var browser = new CardBrowser();
        // Words may come in any order and case, while one word that no card contains leaves the
        // result empty.
        Assert.Contains(browser.Search("cannon HAND"), o => o.Id == "Core.HandCannon");
        Assert.Empty(browser.Search("hand zzz"));

        var (code, output) = Cli.Run("cards", "hand", "zzz");
        Assert.Equal(0, code);
        Assert.Contains("No card matches.", output);
    }

    [Fact]
    public void FilterMessagesCountTheCardsInWords()
    {
        var browser = new CardBrowser();
        // One entry may hold several ids separated by semicolons; with no exclusions given,
        // ExcludedMessage stays null.
        var filter = browser.GetCardFilter(["Set3.Ravager;Core.HandCannon"], null, false, true);
        Assert.Equal("Using two cards.", filter.IncludedMessage);
        Assert.Null(filter.ExcludedMessage);
        Assert.Equal("Excluded one card.", browser.GetCardFilter(null, ["Set3.Ravager"], false, true).ExcludedMessage);
        // Set3.* matches seventeen cards in the catalogue.
        Assert.Equal("Using seventeen cards.", browser.GetCardFilter(["Set3.*"], null, false, true).IncludedMessage);
    }
}
