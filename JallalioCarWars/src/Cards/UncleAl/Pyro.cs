/*
 * A gunner crew card that adds one black attack die, but only when this gunner fires a FIRE
 * weapon.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Costs two crew points.
/// </summary>
[Name("Pyro")]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(2)]
[Text("When this gunner attacks with a FIRE weapon, add [1dK].")]
[Durability(3)]
public class Pyro : Card
{
	/// <summary>
	/// Both filters must hold: IsApplicableCrew matches only this card instance, and
	/// IsApplicableWeapon matches only Fire subtype weapons.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatAttack => new()
		{
			Text = [BodyText[0].Replace(" this ", $" your {NameString} ")],
			ExtraAttackDice = RollRequest.Parse("k"),
			IsApplicableCrew = o => o == this,
			IsApplicableWeapon = o => o.Subtype == CardSubtype.Fire,
		},
		_ => RuleResult.None,
	};
}
