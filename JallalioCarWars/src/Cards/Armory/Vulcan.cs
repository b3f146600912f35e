/*
 * Vulcan shred weapon card, defined only through attributes, with four build points and tire
 * damage.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Vulcan"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(4), Attack("ry2g"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
public class Vulcan : WeaponCard {}
