/*
 * Driver card that grants one ace token at take control. In combat defense it returns only its
 * second text line. Other phases return None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Medusa")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(3)]
[Text("Take 1 [A] during the _Take Control_ step.")]
[Text("After rolling for defense, you may pay 3 [A] to add 1 [$] to your defense results. Add 1 [$] for every 3 [A] spent.")]
[Durability(3)]
[IncompleteRules]
public class Medusa : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.TakeControl => new RuleResult
			{
				AceTokens = 1,
			},
			RoundSequence.CombatDefense => new RuleResult
			{
				Text = [ this.BodyText[1] ],
			},
			_ => RuleResult.None,
		};
	}
}
