/*
 * Gunner card adding dice parsed from "b" during combat attack. Unlike the single-gunner cards, it
 * sets no IsApplicableCrew filter, and other phases return None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Vandal")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(3)]
[Text("Add [1dB] to each attack made by your crew.")]
[Durability(3)]
public class Vandal : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.CombatAttack
			? new RuleResult
			{
				Text = [ this.BodyText[0] ],
				ExtraAttackDice = RollRequest.Parse("b"),
			}
			: RuleResult.None;
	}
}
