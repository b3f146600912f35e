/*
 * Slug weapon card described entirely by attributes, with no GetRules override, so WeaponCard
 * governs how it plays.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Dreadnaught"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(8), Attack(4, "bw"), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
    public class Dreadnaught : WeaponCard
    {
    }
}
