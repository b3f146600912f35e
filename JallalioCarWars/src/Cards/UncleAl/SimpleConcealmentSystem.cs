/*
 * An upgrade card matching Complex Concealment System but with a 3 BP weapon allowance. It offers
 * its flip option in the drive and combat phases.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because flipping the card and equipping weapons happen only as displayed text.
/// </summary>
[IncompleteRules]
[Name("Simple Concealment / System")]
[Card(CardType.Upgrade)]
[BuildPoint(4)]
[Text("During your movement or combat phase, you may flip this face-down. If you do, equip any Weapon cards with a total cost of 3 BP to your car (following the build rules for your game).")]
[Restriction(Restriction.Exclusive)]
[TechLevel(6)]
public class SimpleConcealmentSystem : Card
{
	/// <summary>
	/// Like the complex version, the wording is inline rather than from BodyText. Keep the BP
	/// figure here in step with the Text attribute.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.MovementDrive or RoundSequence.Combat => new()
		{
			Text =
			[
				$"You may flip your {NameString} face-down and equip any Weapon cards with a total cost of 3 BP to your car (following the build rules for your game).",
			],
		},
		_                                                   => RuleResult.None,
	};
}
