/*
 * A structure card that adds yellow and green defense dice during combat defense, only for attacks
 * on its own side.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Its higher Durability fits its role as heavier plating than the composite plate.
/// </summary>
[Name("Super Heavy / Steel Plate")]
[Card(CardType.Structure)]
[BuildPoint(4)]
[Text("When attacked on this side, add [1dY] and [1dG] to your defense roll.")]
[Durability(4)]
[NumberPerColor(4)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
public class SuperHeavySteelPlate : Card
{
	/// <summary>
	/// This is the same pattern as Standard / Composite Plate, with " this " replaced by the card
	/// name. Only the parsed dice change, to "yg", matching [1dY] and [1dG].
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatDefense => new()
		{
			Text =
			[
				BodyText[0].Replace(" this ", $" your {NameString} "),
			],
			ExtraDefenseDice = RollRequest.Parse("yg"),
			IsSideSpecific = true,
		},
		_ => RuleResult.None,
	};
}
