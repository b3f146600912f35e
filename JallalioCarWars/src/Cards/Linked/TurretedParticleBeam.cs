/*
 * Declares a turret weapon card by attributes only, with no rule code, so WeaponCard supplies all
 * of its logic.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Linked
{
    /// <summary>
    /// Two separate Text attributes give the card two lines of wording. Six TechCapability
    /// attributes are attached alongside TechLevel(8).
    /// </summary>
    [Name("Turreted / Particle Beam"), Card(CardType.Weapon, CardSubtype.Laser), BuildPoint(3), Attack(1, "r"), Exclusive(Exclusive.Turret), Caveat("Place in your crew area. This is considered equipped to all firing arcs."), Special(Damage.Fire), Text("[X] = [&]"), Text("The defender gets 2 fewer range re-rolls when you attack with this weapon."), Restriction(Restriction.Exclusive), Durability(3), TechLevel(8), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.Welding), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity)]
    public class TurretedParticleBeam : WeaponCard
    {
    }
}
