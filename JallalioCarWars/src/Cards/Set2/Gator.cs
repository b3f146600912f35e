/*
 * Slug weapon card configured entirely through attributes; it adds no code of its own.
 */
namespace Jallalio.CarWars.Cards.Set2
{
    [Name("Gator"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(5), Attack(4, "k"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
    public class Gator : WeaponCard
    {
    }
}
