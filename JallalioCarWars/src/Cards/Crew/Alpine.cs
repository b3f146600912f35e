/*
 * Driver card whose rule is display text only. During combat defense it returns its first text
 * line; every other phase gets RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Alpine")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(5)]
[Text("When defending, roll [B] equal to your speed instead of [Y].")]
[Durability(3)]
[IncompleteRules]
public class Alpine : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.CombatDefense
			? new RuleResult
			{
				Text = [ this.BodyText[0] ],
			}
			: RuleResult.None;
	}
}
