/*
 * Gunner card that, in combat attack, adds dice parsed from "1". IsApplicableCrew limits this to
 * attacks made by this very card instance.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Grendel")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(3)]
[Text("When this gunner attacks, add 1 [*].")]
[Durability(3)]
public class Grendel : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		// The text swaps " this " for " your {NameString} ", so "When this gunner" reads "When
		// your {NameString} gunner".
		return phase is RoundSequence.CombatAttack
			? new RuleResult
			{
				Text = [ this.BodyText[0].Replace(" this ",$" your {this.NameString} ")],
				ExtraAttackDice = RollRequest.Parse("1"),
				IsApplicableCrew = o => o == this,
			}
			: RuleResult.None;
	}
}
