/*
 * Drop weapon card given entirely by attributes: four Spikes cards and a Drop restriction, with no
 * rules.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Spike Dropper")]
[Card(CardType.Weapon, CardSubtype.Drop)]
[BuildPoint(1)]
[Caveat("Take 4 _Spikes_ cards.")]
[Text("You may drop _Spikes_ cards from this weapon's stockpile.")]
[Restriction(Restriction.Drop)]
[Durability(2)]
[TechLevel(5)]
[IncompleteRules]
public class SpikeDropper : WeaponCard
{
}
