/*
 * Describes a card type with an optional subtype and tests cards against it; with no subtype set,
 * every subtype of that type matches.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars;

public struct CardKind
{
	public required CardType Type { get; init; }
	public CardSubtype? Subtype { get; init; }

	public bool IsMatch(Card card)
	{
		if (card.Type != Type) return false;

		if (Subtype.HasValue)
		{
			if (card.Subtype != Subtype.Value) return false;
		}

		return true;
	}

	public override string ToString()
	{
		return $"{Type.ToDisplayValue()}{Subtype?.ToDisplayValue()?.Prepend("-")}";
	}
}
