/*
 * Optic gear card that adds one blue attack die, parsed from "b", during CombatAttack; every other
 * phase returns RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("Holographic / Sight"), Card(CardType.Gear, CardSubtype.Optic), CrewPoint(1), Text("When attacking with a sidearm, add [1dB] if your target is within 2 car lengths."), TechLevel(8), TechCapability(TechCapabilities.Electronics)]
public class HolographicSight : Card
{
	/// <summary>
	/// IsApplicableWeapon accepts only Sidearm cards, and IsApplicableDistance accepts values up to
	/// 2. So a distance of 2 qualifies and 3 does not.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatAttack => new RuleResult { Text = [BodyText[0]], ExtraAttackDice = RollRequest.Parse("b"), IsApplicableWeapon = (o) => o.Type == CardType.Sidearm, IsApplicableDistance = (o) => o <= 2 },
			_ => RuleResult.None,
		};
	}
}
