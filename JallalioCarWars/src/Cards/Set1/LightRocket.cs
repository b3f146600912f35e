/*
 * One-shot blast weapon defined by attributes, with no rules overridden. BuildPoint also sets
 * FreeAdditional to 1.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Light / Rocket"), Card(CardType.Weapon, CardSubtype.Blast), BuildPoint(1, FreeAdditional = 1), Attack("ygb"), Special(Damage.Blast), Text("[X] = [@]"), Restriction(Restriction.OneShot), Durability(1), NumberPerColor(2), TechLevel(6)]
    public class LightRocket : WeaponCard
    {
    }
}
