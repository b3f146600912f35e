/*
 * Gunner card with two rules chosen by phase.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Hound")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(0)]
[Text("Take 1 [#] during the _Take Control_ step.")]
[Text("When this gunner attacks, the defender adds [1dY] to their defense roll.")]
[Durability(3)]
public class Hound : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		// Take control grants one control token. Combat attack shows the second text line and
		// gives the defender extra dice parsed from "y", only when the attacking crew is this
		// card. Other phases get None.
		return phase switch
		{
			RoundSequence.TakeControl => new RuleResult
			{
				ControlTokens = 1,
			},
			RoundSequence.CombatAttack => new RuleResult
			{
				Text = [ this.BodyText[1].Replace(" this ",$" your {this.NameString} ")],
				ExtraDefenseDice = RollRequest.Parse("y"),
				IsApplicableCrew = o => o == this,
			},
			_ => RuleResult.None
		};
	}
}
