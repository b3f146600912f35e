/*
 * Declares a weapon card entirely through attributes. The class body is empty, so all of its
 * behavior comes from the WeaponCard base.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Linked
{
    [Name("Linked / Flamethrowers"), Card(CardType.Weapon, CardSubtype.Fire), BuildPoint(3), Attack(1, "2w"), Special(Damage.Fire), Text("[X] = [&]"), Text("When attacking with this weapon, you may re-roll 2 dice."), Restriction(Restriction.Range2), Durability(2), NumberPerColor(2), TechLevel(6)]
    public class LinkedFlamethrowers : WeaponCard
    {
    }
}
