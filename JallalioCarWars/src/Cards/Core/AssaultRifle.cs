/*
 * Assault rifle sidearm card costing one crew point, limited to side-arc fire.
 */
namespace Jallalio.CarWars.Cards.Core;

[Name("Assault Rifle"), Card(CardType.Sidearm), CrewPoint(1), Attack("3bk"), Special(Damage.Basic), Text("[X] = [*]"), Restriction(Restriction.SideArcFire), TechLevel(5)]
public class AssaultRifle : WeaponCard {}
