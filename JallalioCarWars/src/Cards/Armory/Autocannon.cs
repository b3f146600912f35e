/*
 * Autocannon shred weapon card, defined only through attributes: it deals tire damage and may be
 * mounted front or back only.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Autocannon"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(6), Attack("r2y2g"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
public class Autocannon : WeaponCard {}
