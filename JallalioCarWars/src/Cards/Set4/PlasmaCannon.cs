/*
 * A Fire weapon card declared only through attributes, with no code of its own.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Two Restriction attributes are stacked, so both the range limit and the front-or-back mounting
/// apply together.
/// </summary>
[Name("Plasma Cannon")]
[Card(CardType.Weapon, CardSubtype.Fire)]
[BuildPoint(8)]
[Attack(2, "rrgg")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class PlasmaCannon : WeaponCard
{
}
