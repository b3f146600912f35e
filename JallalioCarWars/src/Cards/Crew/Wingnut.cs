/*
 * Driver card with one rule per phase.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Wingnut")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(0)]
[Text("When making a maneuver, add [1dB] to your driving roll.")]
[Text("Add [1dY] when this driver attacks.")]
[Durability(3)]
public class Wingnut : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		// Movement drive adds dice parsed from "b". Combat attack adds dice parsed from "y", only
		// when the attacking crew is this card.
		return phase switch
		{
			RoundSequence.MovementDrive => new RuleResult
			{
				Text = [ this.BodyText[0] ],
				ExtraMovementDice = RollRequest.Parse("b"),
				IsApplicableMovement = o => o > 0,
			},
			RoundSequence.CombatAttack => new RuleResult
			{
				Text = [ this.BodyText[1].Replace(" this ",$" your {this.NameString} ")],
				ExtraAttackDice = RollRequest.Parse("y"),
				IsApplicableCrew = o => o == this,
			},
			_ => RuleResult.None
		};
	}
}
