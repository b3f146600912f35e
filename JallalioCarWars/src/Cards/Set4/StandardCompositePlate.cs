/*
 * A structure card that adds defense dice during combat defense, applying only on the side where
 * it sits.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// The Text wording contains " this ", which GetRules later rewrites.
/// </summary>
[Name("Standard / Composite Plate")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Text("When attacked on this side, add [1dG] and [1dB] to your defense roll.")]
[Durability(2)]
[NumberPerColor(4)]
[TechLevel(7)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class StandardCompositePlate : Card
{
/// <summary>
/// The text becomes "When attacked on your {NameString} side, …". The "gb" dice match the [1dG] and
/// [1dB] in the text, and IsSideSpecific limits the bonus to this card's side.
/// </summary>
protected override RuleResult GetRules(RoundSequence phase) => phase switch
{
	RoundSequence.CombatDefense => new()
	{
		Text =
		[
			BodyText[0].Replace(" this ", $" your {NameString} "),
		],
		ExtraDefenseDice = RollRequest.Parse("gb"),
		IsSideSpecific = true,
	},
	_ => RuleResult.None,
};
}
