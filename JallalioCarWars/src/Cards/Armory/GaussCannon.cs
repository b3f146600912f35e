/*
 * Gauss Cannon slug weapon card, defined only through attributes, with a two-argument Attack whose
 * dice string is "2rb2w" and five tech capability requirements.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Gauss Cannon"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(5), Attack(2, "2rb2w"), Durability(2), NumberPerColor(2), TechLevel(8), TechCapability(TechCapabilities.Welding), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity)]
public class GaussCannon : WeaponCard {}
