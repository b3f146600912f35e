/*
 * A Slug weapon card described purely by attributes, with no rule override or body of its own.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Attack takes a leading number here, unlike the single-string form, and the restriction limits
/// its mounting to the front or back.
/// </summary>
[Name("Mass Driver")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(6)]
[Attack(4, "b")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class MassDriver : WeaponCard
{
}
