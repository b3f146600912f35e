/*
 * Declares a shock-subtype weapon card entirely through attributes. The class body is empty, so
 * everything beyond what WeaponCard provides comes from this metadata.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Disruptor")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(3)]
[Attack("ygg")]
[Special(Damage.Basic)]
[Text("[X] = [*]")]
[Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved.")]
[Durability(3)]
[NumberPerColor(2)]
[TechLevel(9)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class Disruptor : WeaponCard
{

}
