/*
 * Drop weapon card defined purely by attributes: four Fire Mine tokens, a Drop restriction, and no
 * overridden rules.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Fire / Mine Dropper")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Fire Mine_ tokens.")]
[Text("You may drop _Fire Mine_ tokens from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(5)]
[IncompleteRules]
public class FireMineDropper : WeaponCard
{
}
