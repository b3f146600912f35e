/*
 * Shred weapon card built entirely from attributes, with Damage.Fire as its Special. It has no
 * rule code beyond what WeaponCard provides.
 */
namespace Jallalio.CarWars.Cards.Set2
{
    [Name("Standard Machine Gun / Incendiary Rounds"), Card(CardType.Weapon, CardSubtype.Shred), BuildPoint(4), Attack("ryyb"), Text("When attacking with this, add 1 [T] tires."), Special(Damage.Fire), Text("[X] = [&]"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
    public class StandardMachineGunIncendiaryRounds : WeaponCard
    {
    }
}
