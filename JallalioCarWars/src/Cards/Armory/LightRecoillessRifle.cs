/*
 * Light recoilless rifle slug weapon card costing one build point, defined only through
 * attributes.
 */
namespace Jallalio.CarWars.Cards.Armory;

[Name("Light / Recoilless Rifle"), Card(CardType.Weapon, CardSubtype.Slug), BuildPoint(1), Attack(1, "2r"), Durability(2), NumberPerColor(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining)]
public class LightRecoillessRifle : WeaponCard {}
