/*
 * Carries optional included and excluded card id lists and builds a count message for each one
 * that is set.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars;

public class CardFilter
{
	public required Id<Card>[]? Included { get; init; }
	public required Id<Card>[]? Excluded { get; init; }

	/// <summary>
	/// Length minus one picks the format section: a length of 1 gives zero, so "card"; 0 (negative)
	/// and 2 or more (positive) give "cards".
	/// </summary>
	public string? IncludedMessage => Included?.X(o => $"Using {o.Length.ToText()} {o.Length - 1:cards;cards;card}.");
	public string? ExcludedMessage => Excluded?.X(o => $"Excluded {o.Length.ToText()} {o.Length - 1:cards;cards;card}.");
}
