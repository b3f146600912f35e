/*
 * A crew gear card that grants two re-rolls on attacks, limited to sidearm weapons.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// The Text attribute supplies the rule line passed through unchanged.
/// </summary>
[Name("Steady-Aim Gimbal")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text("You may re-roll 2 dice when attacking with a sidearm.")]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class SteadyAimGimbal : Card
{
	/// <summary>
	/// ExtraReRolls = 2 applies only when the weapon's Type is Sidearm. Attacks with vehicle
	/// weapons get no re-rolls from this card.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatAttack => new()
		{
			Text =
			[
				BodyText[0],
			],
			ExtraReRolls = 2,
			IsApplicableWeapon = o => o.Type == CardType.Sidearm,
		},
		_ => RuleResult.None,
	};
}
