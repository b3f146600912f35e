/*
 * Driver card whose movement drive rule is just its first text line. No dice or re-roll fields are
 * set, and other phases get RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Ranger")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(6)]
[Text("Before making a driving roll, choose and remove any 1 die.")]
[Durability(3)]
[IncompleteRules]
public class Ranger : Card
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
