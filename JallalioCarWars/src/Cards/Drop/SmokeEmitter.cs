/*
 * Drop weapon card built wholly from attributes: four Smoke cards, a Drop restriction, and no rule
 * override.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Smoke Emitter")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Smoke_ cards.")]
[Text("You may drop _Smoke_ cards from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(5)]
[IncompleteRules]
public class SmokeEmitter : WeaponCard
{
}
