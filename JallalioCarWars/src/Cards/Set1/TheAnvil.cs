/*
 * Slug weapon card restricted to FrontOrBackOnly by attributes. Its class body is empty, so
 * WeaponCard provides its behavior.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("The Anvil"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(7), Attack(4, "y"), Restriction(Restriction.FrontOrBackOnly), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
    public class TheAnvil : WeaponCard
    {
    }
}
