/*
 * Drop weapon card built from attributes only: four Foam cards, a Drop restriction, and an
 * AdvancedMaterials tech capability. It has no rule override.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Foam Nozzle")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Foam_ cards.")]
[Text("You may drop _Foam_ cards from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(7)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[IncompleteRules]
public class FoamNozzle : WeaponCard
{
}
