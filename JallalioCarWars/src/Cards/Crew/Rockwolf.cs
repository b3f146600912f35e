/*
 * Driver card returning its first text line as the movement drive rule. It sets no dice, re-roll
 * or filter fields, and other phases return RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Rockwolf")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(5)]
[Text("Before making a driving roll, choose and remove any 1 die added by a maneuver.")]
[Durability(3)]
[IncompleteRules]
public class Rockwolf : Card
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
