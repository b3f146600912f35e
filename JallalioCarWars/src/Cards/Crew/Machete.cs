/*
 * Gunner card whose combat attack rule adds dice parsed from "k". Both filters must pass: the
 * attacking crew is this card, and the weapon's Subtype is Shred. Other phases return None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Machete")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(2)]
[Text("When this gunner attacks with a SHRED weapon, add [1dK].")]
[Durability(3)]
public class Machete : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.CombatAttack
			? new RuleResult
			{
				Text = [ this.BodyText[0].Replace(" this ",$" your {this.NameString} ")],
				ExtraAttackDice = RollRequest.Parse("k"),
				IsApplicableCrew = o => o == this,
				IsApplicableWeapon = o => o.Subtype == CardSubtype.Shred,
			}
			: RuleResult.None;
	}
}
