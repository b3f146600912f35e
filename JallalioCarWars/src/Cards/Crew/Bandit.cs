/*
 * Driver card that grants one extra re-roll in the movement drive phase and returns its text with
 * it. Other phases get RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Bandit")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(4)]
[Text("Once per driving roll, you may re-roll any 1 die.")]
[Durability(3)]
public class Bandit : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.MovementDrive
			? new RuleResult
			{
				Text = [ this.BodyText[0] ],
				ExtraReRolls = 1,
			}
			: RuleResult.None;
	}
}
