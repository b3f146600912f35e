/*
 * Declares a front-or-back laser weapon card wholly through attributes, leaving everything else to
 * WeaponCard through its empty body.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

/// <summary>
/// Compared with Solid-State Laser, it differs only in cost, attack values, text order and an added
/// ExoticChemistry capability.
/// </summary>
[Name("Supercooled / Laser")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(6)]
[Attack(1, "ryyyb")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class SupercooledLaser : WeaponCard
{

}
