/*
 * Declares a blast weapon card purely through attributes, mounted front or back only, with an
 * empty body that inherits the rest from WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Hammerhead")]
[Card(CardType.Weapon, CardSubtype.Blast)]
[BuildPoint(6)]
[Attack(2, "ygb")]
[Special(Damage.Blast)]
[Text("[X] = [@]")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
public class Hammerhead : WeaponCard
{

}
