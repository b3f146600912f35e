/*
 * Minigun shred weapon card, defined through attributes, with eight build points, tire damage and
 * front-or-back-only mounting.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Minigun"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(8), Attack("2y3b1k1w"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
public class Minigun : WeaponCard {}
