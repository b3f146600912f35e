/*
 * Declares a slug weapon card by attributes alone, with no special result or text and an empty
 * body.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Stovepipe")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(4)]
[Attack(3, "2r")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Stovepipe : WeaponCard
{

}
