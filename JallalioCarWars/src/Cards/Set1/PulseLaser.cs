/*
 * Laser weapon card built from attributes alone, with one Text attribute before Special and one
 * after. It has no GetRules override, so its rules come from WeaponCard.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Pulse Laser"), Card(CardType.Weapon, CardSubtype.Laser), BuildPoint(5), Attack(2, "r2y"), Text("The defender gets 2 fewer range re-rolls when you attack with this weapon."), Special(Damage.Fire), Text("[X] = [&]"), Durability(1), NumberPerColor(2), TechLevel(8), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity)]
    public class PulseLaser : WeaponCard
    {
    }
}
