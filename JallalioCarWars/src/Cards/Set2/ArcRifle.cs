/*
 * Shock weapon card declared by attributes only, carrying two Text lines and six TechCapability
 * entries. No rule code is attached, so WeaponCard governs how it plays.
 */
namespace Jallalio.CarWars.Cards.Set2
{
    [Name("Arc Rifle"), Card(CardType.Weapon, CardSubtype.Shock), BuildPoint(4), Attack("yggb"), Special(Damage.Basic), Text("[X] = [*]"), Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved."), Durability(3), NumberPerColor(2), TechLevel(9), TechCapability(TechCapabilities.Welding), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity), TechCapability(TechCapabilities.ExoticChemistry)]
    public class ArcRifle : WeaponCard
    {
    }
}
