/*
 * Melee weapon card described solely by attributes: attack dice, a two-dice re-roll text line, and
 * a Range1 restriction.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked / Brushcutters")]
[Card(CardType.Weapon, CardSubtype.Melee)]
[BuildPoint(2)]
[Attack("y2g")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Restriction(Restriction.Range1)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Welding)]
public class LinkedBrushcutters : WeaponCard
{
}
