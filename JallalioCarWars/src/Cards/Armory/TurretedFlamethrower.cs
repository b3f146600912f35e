/*
 * Turreted flamethrower fire weapon card, defined through attributes. It is placed in the crew
 * area as an exclusive turret and is limited by a Range2 restriction.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Turreted / Flamethrower"), Card(CardType.Weapon, CardSubtype.Fire), BuildPoint(3), Attack("2rbw"), Exclusive(Exclusive.Turret), Caveat("Place in your crew area. This is considered equipped to all firing arcs."), Special(Damage.Fire), Text("[X] = [&]"), Restriction(Restriction.Range2), Restriction(Restriction.Exclusive), Durability(3), TechLevel(6), TechCapability(TechCapabilities.Large)]
public class TurretedFlamethrower : WeaponCard {}
