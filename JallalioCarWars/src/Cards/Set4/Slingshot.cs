/*
 * A cheap Slug weapon card defined entirely by attributes.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// There is no Special or Text attribute, so no card text accompanies it.
/// </summary>
[Name("Slingshot")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(1)]
[Attack(1, "bk")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Slingshot : WeaponCard
{
}
