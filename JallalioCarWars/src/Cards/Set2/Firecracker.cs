/*
 * One-shot blast weapon card defined purely by attributes, with WeaponCard supplying its behavior.
 */
namespace Jallalio.CarWars.Cards.Set2
{
    [Name("Firecracker"), Card(CardType.Weapon, CardSubtype.Blast), BuildPoint(1), Attack(1, "ybk"), Special(Damage.Blast), Text("[X] = [@]"), Restriction(Restriction.OneShot), Durability(1), NumberPerColor(2), TechLevel(6)]
    public class Firecracker : WeaponCard
    {
    }
}
