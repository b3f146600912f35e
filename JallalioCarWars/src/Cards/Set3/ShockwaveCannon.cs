/*
 * Declares a front-or-back shock weapon card entirely through attributes. It requires every tech
 * capability that appears across these cards, and its empty body leaves behaviour to WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Shockwave / Cannon")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(8)]
[Attack("2y2g2b")]
[Special(Damage.Basic)]
[Text("[X] = [*]")]
[Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(3)]
[NumberPerColor(2)]
[TechLevel(9)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class ShockwaveCannon : WeaponCard
{

}
