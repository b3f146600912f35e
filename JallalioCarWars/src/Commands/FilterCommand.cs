/*
 * Holds the four card filter options that CardsCommand and BuildCommand inherit: id wildcards to
 * include or ignore, plus switches for incomplete and custom cards. Subclasses read them directly;
 * BuildCommand replaces AutoBuild's filter only when one of them is set.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// The card filter options (FilterOptions) that the cards and build commands share.
/// </summary>
public abstract class FilterCommand
{
    [Option("--search", Description = "Card id wildcards to include (* and ?, ';'-separated), or a tech level such as TL6.")]
    public string[]? Search { get; set; }

    [Option("--ignore", Description = "Card id wildcards to leave out (* and ?, ';'-separated).")]
    public string[]? Ignore { get; set; }

    [Option("--exclude-incomplete", Description = "Leave out cards whose simulation rules are incomplete.")]
    public bool ExcludeIncomplete { get; set; }

    [Option("--include-custom", Description = "Include the custom and playtest cards.")]
    public bool IncludeCustom { get; set; }
}
