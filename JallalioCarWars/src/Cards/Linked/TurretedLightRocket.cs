/*
 * Declares a turret weapon card by attributes alone, with no rule code. Restriction is applied
 * twice, once for OneShot and once for Exclusive, next to the Exclusive(Turret) attribute.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Linked
{
    [Name("Turreted / Light Rocket"), Card(CardType.Weapon, CardSubtype.Blast), BuildPoint(3), Attack("r2bw"), Exclusive(Exclusive.Turret), Caveat("Place in your crew area. This is considered equipped to all firing arcs."), Special(Damage.Blast), Text("[X] = [@]"), Restriction(Restriction.OneShot), Restriction(Restriction.Exclusive), Durability(2), TechLevel(6), TechCapability(TechCapabilities.Large)]
    public class TurretedLightRocket : WeaponCard
    {
    }
}
