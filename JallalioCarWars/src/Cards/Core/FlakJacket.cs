/*
 * Vest gear card that, during TakingDamage, sets ExtraCrewDurability to 1 so each crew member can
 * take one more damage token; other phases return RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("Flak Jacket"), Card(CardType.Gear, CardSubtype.Vest), CrewPoint(1), Text("Your crew members can each take 1 additional [!] before they are killed."), TechLevel(5)]
public class FlakJacket : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.TakingDamage => new RuleResult { Text = [BodyText[0]], ExtraCrewDurability = 1 },
			_ => RuleResult.None,
		};
	}
}
