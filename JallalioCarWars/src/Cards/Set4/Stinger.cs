/*
 * A Shred weapon card that does tire damage, given wholly by attributes.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// There is no GetRules override, so the tire special rests on WeaponCard handling.
/// </summary>
[Name("Stinger")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(2)]
[Attack("yyk")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Stinger : WeaponCard
{
}
