/*
 * Declares a melee weapon card purely by attributes, restricted to range 1, with an empty body
 * that inherits the rest from WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Brushcutter")]
[Card(CardType.Weapon, CardSubtype.Melee)]
[BuildPoint(1)]
[Attack(2, "g")]
[Special(Damage.Basic)]
[Text("[X] = [*]")]
[Restriction(Restriction.Range1)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Welding)]
public class Brushcutter : WeaponCard
{

}
