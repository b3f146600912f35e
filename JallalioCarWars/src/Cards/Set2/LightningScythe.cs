/*
 * Shock weapon card whose properties all come from attributes, including a FrontOrBackOnly
 * restriction and seven TechCapability entries. It overrides nothing, so its rules come from
 * WeaponCard.
 */
namespace Jallalio.CarWars.Cards.Set2
{
    [Name("Lightning Scythe"), Card(CardType.Weapon, CardSubtype.Shock), BuildPoint(7), Attack("yyygg"), Special(Damage.Basic), Text("[X] = [*]"), Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved."), Restriction(Restriction.FrontOrBackOnly), Durability(3), NumberPerColor(2), TechLevel(9), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.Welding), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity), TechCapability(TechCapabilities.ExoticChemistry)]
    public class LightningScythe : WeaponCard
    {
    }
}
