/*
 * Declares a laser weapon card entirely by attributes, with a one-character attack string, fire
 * special and four tech capabilities. The empty body leaves remaining behaviour to what it
 * inherits.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Electrolaser")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(2)]
[Attack(2, "r")]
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
public class Electrolaser : WeaponCard
{

}
