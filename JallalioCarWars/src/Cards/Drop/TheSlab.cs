/*
 * Structure card, yet it derives from WeaponCard. It holds one Slab token, carries a BackOnly
 * restriction, and has no rule override.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("The Slab")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Caveat("Take 1 _Slab_ token.")]
[Text("You may drop your _Slab_ token behind your car and flip this face-down after any movement point.")]
[Restriction(Restriction.BackOnly)]
[Durability(5)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[IncompleteRules]
public class TheSlab : WeaponCard
{
}
