/*
 * Gunner card that sets IsAnyArcHandCannon during combat attack.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Whiplash")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(1)]
[Text("This gunner may attack with the _Hand Cannon_ from any firing arc.")]
[Durability(3)]
public class Whiplash : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		// Replace is case-sensitive, so it targets the leading capital "This ", unlike the " this
		// " used by the other gunners.
		return phase is RoundSequence.CombatAttack
			? new RuleResult
			{
				Text = [ this.BodyText[0].Replace("This ",$"Your {this.NameString} ")],
				IsAnyArcHandCannon = true,
			}
			: RuleResult.None;
	}
}
