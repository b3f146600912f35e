/*
 * A gunner crew card that shows its extra-fire option during combat attack but applies nothing
 * mechanically.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because paying an ace to refire a 1 BP weapon is only displayed, never enforced.
/// </summary>
[IncompleteRules]
[Name("Hacker")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(1)]
[Text("When attacking with any crew member, you may pay 1 [A] to fire a 1 BP weapon that has already been fired this turn.")]
[Durability(3)]
public class Hacker : Card
{
/// <summary>
/// Only CombatAttack returns text. All other phases yield RuleResult.None.
/// </summary>
protected override RuleResult GetRules(RoundSequence phase) => phase switch
{
	RoundSequence.CombatAttack => new()
	{
		Text = [BodyText[0]],
	},
	_ => RuleResult.None,
};
}
