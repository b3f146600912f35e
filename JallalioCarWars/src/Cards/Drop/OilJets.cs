/*
 * Drop weapon card made only of attributes: four Oil cards and a Drop restriction, with no
 * overridden rules.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Oil Jets")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Oil_ cards.")]
[Text("You may drop _Oil_ cards from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(5)]
[IncompleteRules]
public class OilJets : WeaponCard
{
}
