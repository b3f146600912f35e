/*
 * A Shock weapon card defined entirely by attributes, with an empty body, so every behavior comes
 * from WeaponCard reading these values.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// The Text lines describe a self-damage rule on two [X] results. No GetRules override exists here
/// to apply it.
/// </summary>
[Name("Betatron")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(5)]
[Attack("yggbb")]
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
public class Betatron : WeaponCard
{
}
