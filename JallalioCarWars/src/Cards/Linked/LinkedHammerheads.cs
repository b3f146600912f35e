/*
 * Defines a weapon card purely by attribute metadata, with no rule override, so the inherited
 * WeaponCard logic supplies all of its behavior.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Linked
{
    [Name("Linked / Hammerheads"), Card(CardType.Weapon, CardSubtype.Blast), BuildPoint(8), Attack("r2yb2w"), Special(Damage.Blast), Text("[X] = [@]"), Text("When attacking with this weapon, you may re-roll 2 dice."), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.Large)]
    public class LinkedHammerheads : WeaponCard
    {
    }
}
