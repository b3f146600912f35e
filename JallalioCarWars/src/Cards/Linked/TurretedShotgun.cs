/*
 * Shred turret card made only of attributes: a Turret exclusive slot matched by
 * Restriction.Exclusive, a Tire special, and a Range2 restriction.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Turreted / Shotgun")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(3)]
[Attack("2rbw")]
[Exclusive(Exclusive.Turret)]
[Caveat("Place in your crew area. This is considered equipped to all firing arcs.")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.Exclusive)]
[Durability(3)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class TurretedShotgun : WeaponCard
{
}
