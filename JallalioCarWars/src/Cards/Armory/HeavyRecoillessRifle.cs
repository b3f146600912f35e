/*
 * Heavy recoilless rifle slug weapon card, defined only through attributes, so the class body is
 * empty.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Heavy / Recoilless Rifle"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(3), Attack(1, "2yb"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
public class HeavyRecoillessRifle : WeaponCard {}
