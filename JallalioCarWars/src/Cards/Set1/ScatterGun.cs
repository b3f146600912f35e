/*
 * Shred weapon card defined only by attributes, with Damage.Tire as its special and no rule logic
 * of its own.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Scatter Gun"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(3), Attack("1r2y"), Special(Damage.Tire), Text("[X] = 1[T] tires"), Restriction(Restriction.Range2), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
    public class ScatterGun : WeaponCard
    {
    }
}
