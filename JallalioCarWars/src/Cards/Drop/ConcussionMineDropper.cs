/*
 * Drop weapon card defined by attributes alone: a caveat granting four Concussion Mine tokens, a
 * Drop restriction, and no rule override.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Concussion / Mine Dropper")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Concussion Mine_ tokens.")]
[Text("You may drop _Concussion Mine_ tokens from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(5)]
[IncompleteRules]
public class ConcussionMineDropper : WeaponCard
{
}
