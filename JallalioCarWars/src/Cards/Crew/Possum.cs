/*
 * Driver card that splits its one text line into two phase-specific strings: the maneuver clause
 * during movement drive and the defense-die clause during combat defense.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Possum")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(2)]
[Text("When you are out of control, add [1dK] to each of your defense rolls AND you may still make slight, D0, and D1 maneuvers.")]
[Durability(3)]
[IncompleteRules]
public class Possum : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		// These strings are literals, not BodyText, so editing the [Text] attribute leaves what
		// each phase shows unchanged.
		return phase switch
		{
			RoundSequence.MovementDrive => new RuleResult
			{
				Text = [ "When you are out of control, you may still make slight, D0, and D1 maneuvers." ],
			},
			RoundSequence.CombatDefense => new RuleResult
			{
				Text = [ "When you are out of control, add [1dK] to each of your defense rolls." ],
			},
			_ => RuleResult.None,
		};
	}
}
