/*
 * Slug weapon card set up purely through attributes, leaving all rule handling to WeaponCard.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Javelin"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(2), Attack(2, "b"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
    public class Javelin : WeaponCard
    {
    }
}
