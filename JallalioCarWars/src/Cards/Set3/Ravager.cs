/*
 * Declares a shred weapon with a tire special by attributes alone, restricted to range 2, with an
 * empty body that inherits the rest from WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Ravager")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(5)]
[Attack("3gw")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Restriction(Restriction.Range2)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Ravager : WeaponCard
{

}
