/*
 * Melee weapon card defined only by attributes. It adds no rules of its own, leaving its behavior
 * to WeaponCard.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Bonesaw"), Card(CardType.Weapon, CardSubtype.Melee), BuildPoint(3), Attack(2, "gw"), Special(Damage.Basic), Text("[X] = [*]"), Restriction(Restriction.Range1), Durability(1), NumberPerColor(2), TechLevel(5), TechCapability(TechCapabilities.Welding)]
    public class Bonesaw : WeaponCard
    {
    }
}
