/*
 * Declares a laser weapon card entirely through attributes: cost, a four-character attack string,
 * fire special, two text lines, durability, copy count and tech needs, with an empty class body.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Rapid-Cycle / Laser")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(4)]
[Attack(1, "ryyb")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class RapidCycleLaser : WeaponCard
{

}
