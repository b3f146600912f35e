/*
 * A one-build-point Shred weapon card doing tire damage, defined only by attributes.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Its attributes match Stinger except for cost and a single yellow die in the attack string.
/// </summary>
[Name("Wasp")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(1)]
[Attack("yk")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Wasp : WeaponCard
{
}
