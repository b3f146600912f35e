/*
 * An upgrade card that offers, in both the drive and combat phases, the choice to flip it and
 * equip hidden weapons worth 6 BP.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because flipping and equipping are shown only as text. No RuleResult field carries
/// them out.
/// </summary>
[IncompleteRules]
[Name("Complex Concealment / System")]
[Card(CardType.Upgrade)]
[BuildPoint(8)]
[Text("During your movement or combat phase, you may flip this face-down. If you do, equip any Weapon cards with a total cost of 6 BP to your car (following the build rules for your game).")]
[Restriction(Restriction.Exclusive)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
public class ComplexConcealmentSystem : Card
{
	/// <summary>
	/// The text is written inline in second person rather than taken from BodyText, because the
	/// card text's "this" and two sentences do not fit a single prompt. Both MovementDrive and
	/// Combat map to the same result.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.MovementDrive or RoundSequence.Combat => new()
		{
			Text =
			[
				$"You may flip your {NameString} face-down and equip any Weapon cards with a total cost of 6 BP to your car (following the build rules for your game).",
			],
		},
		_                                                   => RuleResult.None,
	};
}
