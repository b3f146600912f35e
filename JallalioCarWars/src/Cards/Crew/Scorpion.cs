/*
 * Driver card whose movement drive rule is its first text line alone. No token or dice fields are
 * set, and other phases return RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Scorpion")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(3)]
[Text("Once per maneuver, you may spend 2 [A] to ignore 1 [$].")]
[Durability(3)]
[IncompleteRules]
public class Scorpion : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.MovementDrive
			? new RuleResult
			{
				Text = [ this.BodyText[0] ],
			}
			: RuleResult.None;
	}
}
