/*
 * A Shock weapon card that shares Betatron's special and self-damage text. It is declared only
 * through attributes.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Compared with Betatron, it adds a yellow attack die, one more build point, the Large capability
/// and the front-or-back restriction.
/// </summary>
[Name("Thundergun")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(6)]
[Attack("yyggb")]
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
public class Thundergun : WeaponCard
{
}
