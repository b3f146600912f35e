/*
 * Shred weapon card configured entirely by attributes, with Damage.Tire as its special. WeaponCard
 * supplies all of its behavior.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Peppermill"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(1), Attack(1, "rw"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Restriction(Restriction.Range2), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
    public class Peppermill : WeaponCard
    {
    }
}
