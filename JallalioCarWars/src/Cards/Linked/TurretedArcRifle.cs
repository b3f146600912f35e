/*
 * Shock weapon card described wholly by attributes, with no rule override.
 */
namespace Jallalio.CarWars.Cards.Linked;

/// <summary>
/// Exclusive(Exclusive.Turret) comes with Restriction.Exclusive, and a caveat placing the card in
/// the crew area, equipped to all firing arcs. It lists seven TechCapability requirements.
/// </summary>
[Name("Turreted / Arc Rifle")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(3)]
[Attack("rg")]
[Exclusive(Exclusive.Turret)]
[Caveat("Place in your crew area. This is considered equipped to all firing arcs.")]
[Special(Damage.Basic)]
[Text("[X] = [*]")]
[Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved.")]
[Restriction(Restriction.Exclusive)]
[Durability(4)]
[TechLevel(9)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class TurretedArcRifle : WeaponCard
{
}
