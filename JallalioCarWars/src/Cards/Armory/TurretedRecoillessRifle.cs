/*
 * Turreted recoilless rifle slug card, defined through attributes. Its dice string is a single
 * "b", and it has turret exclusivity and durability 4.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Turreted / Recoilless Rifle"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(3), Attack(1, "b"), Exclusive(Exclusive.Turret), Caveat("Place in your crew area. This is considered equipped to all firing arcs."), Restriction(Restriction.Exclusive), Durability(4), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining)]
public class TurretedRecoillessRifle : WeaponCard {}
