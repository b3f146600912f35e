/*
 * Declares a laser weapon card wholly by attributes, limited to front or back mounting, with an
 * empty body that relies on WeaponCard for everything else.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

/// <summary>
/// Unlike Rapid-Cycle Laser, which has no Restriction, this one is FrontOrBackOnly and costs 8
/// build points.
/// </summary>
[Name("Solid-State Laser")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(8)]
[Attack(2, "ryyy")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class SolidStateLaser : WeaponCard
{

}
