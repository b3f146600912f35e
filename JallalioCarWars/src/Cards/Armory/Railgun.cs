/*
 * Railgun slug weapon card, defined only through attributes. It needs tech level 8 plus six tech
 * capabilities and may be mounted front or back only.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Railgun"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(7), Attack(2, "y2b2w"), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(8), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.Welding), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity)]
public class Railgun : WeaponCard {}
