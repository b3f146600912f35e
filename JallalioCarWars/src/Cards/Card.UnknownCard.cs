/*
 * Placeholder card with default Id, underscore code, and lowered TechLevel.
 */
namespace Jallalio.CarWars.Cards;

partial class Card {
	private class UnknownCard : Card {
		internal UnknownCard() {
			Id = default;
			Code = UnknownCardCode;
			
			TechLevel--;
		}
	}
}
