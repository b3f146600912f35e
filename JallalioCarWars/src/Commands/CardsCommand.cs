/*
 * Prints the internal damage cards, or else searches the catalogue with the argument words and
 * narrows the results with the shared filter options. The matching cards are shown either as boxed
 * text cards or as a rules table by phase, and with --render each one is also drawn to its own
 * PNG. --damage short-circuits everything else.
 */
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Services;
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// Searches and filters the card catalogue and shows the cards as text, their rules, or the
/// internal damage cards.
/// </summary>
[Command("cards", Description = "Search the card catalogue and show the cards as text.")]
public class CardsCommand(CardBrowser browser, Renderer renderer) : FilterCommand
{
    [Argument(0, Description = "Words that must all occur in a card's id, name, set, type or cost.")]
    public string[] Words { get; set; } = [];

    [Option("--detail", Description = "Show the whole card, not only its header.")]
    public bool Detail { get; set; }

    [Option("--tech", Description = "Show the tech level: None, Basic or Detail.")]
    public TechDisplay Tech { get; set; }

    [Option("--code", Description = "Show the card code.")]
    public bool Code { get; set; }

    [Option("--rules", Description = "Show the rules of the matching cards as a table, by phase.")]
    public bool Rules { get; set; }

    [Option("--damage", Description = "Show the internal damage cards.")]
    public bool Damage { get; set; }

    [Option("--render", Description = "Write one PNG per matching card into this directory.")]
    public string? Render { get; set; }

    private int OnExecute()
    {
        if (Damage)
        {
            Console.WriteLine(InternalDamageCard.Cards.Select(o => o.ToTextCard().WrapBorder(Border.Box)).Join());
            return 0;
        }

        var filter = browser.GetCardFilter(Search, Ignore, ExcludeIncomplete, IncludeCustom);
        // A null Included list lets every card through, and a null Excluded list removes none.
        var cards = browser.Search(string.Join(' ', Words))
            .Where(o => filter.Included?.Contains(o.Id) ?? true)
            .Where(o => !(filter.Excluded?.Contains(o.Id) ?? false))
            .ToArray();

        // No match prints "No card matches." even with --rules; --rules with matches but an empty
        // table prints "No rules."
        Console.WriteLine(cards.Length == 0 ? "No card matches."
            : Rules ? browser.ToRuleDisplayTable(cards).X(o => o.Length == 0 ? "No rules." : o.ToCell(true, Border.Box))
            : cards.Select(o => o.ToTextCard(Detail, Tech, Code).WrapBorder(Border.Box)).Join());
        // Each PNG is named after the card's Id inside the --render directory, and drawing happens
        // after the text output.
        foreach (var card in Render is null ? [] : cards) renderer.Render(card, Detail, Tech, Code, Path.Combine(Render, card.Id + ".png"));
        return 0;
    }
}
