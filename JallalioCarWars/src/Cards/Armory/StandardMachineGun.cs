/*
 * Standard machine gun shred card, defined through attributes. It deals tire damage and, unlike
 * the Minigun, carries no Restriction attribute.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Standard / Machine Gun"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(2), Attack("3bw"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
public class StandardMachineGun : WeaponCard {}
