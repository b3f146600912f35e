/*
 * Holds one card's mutable combat state: the damage taken, bonus durability, a used flag, and the
 * round it was flipped. Once flipped, its remaining durability reads null.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars;

public class CardStatus(Card card)
{
	public Card Card { get; } = card;
	public bool Used { get; set; }
	public bool Flipped => RoundIndexFlipped is not null;
	public int? RoundIndexFlipped { get; private set; }

	public void Flip(int roundIndex)
	{
		RoundIndexFlipped = roundIndex;
	}

	public int Damage { get; set; }

	public int ExtraDurability { get; set; }

	public int? RemainingDurability
	{
		get
		{
			// Returning null rather than 0 lets callers skip flipped cards with a durability
			// greater than 0 test or count them as 0.
			if (Flipped) return null;

			var durability = Card.Durability + ExtraDurability;
			return durability - Damage;
		}
	}
}
