/*
 * Turreted machine gun shred card, defined through attributes. The Turret exclusive pairs with the
 * Exclusive restriction, and its durability is 4 rather than 2.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Turreted / Machine Gun"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(3), Attack("3r"), Exclusive(Exclusive.Turret), Caveat("Place in your crew area. This is considered equipped to all firing arcs."), Special(Damage.Tire), Text("[X] = 1[T] tires"), Restriction(Restriction.Exclusive), Durability(4), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
public class TurretedMachineGun : WeaponCard {}
