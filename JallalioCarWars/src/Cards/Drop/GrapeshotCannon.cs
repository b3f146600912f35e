/*
 * Shred weapon card set up purely through attributes: an attack dice string, a Tire damage
 * special, range and front-or-back restrictions, and two tech capabilities.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Grapeshot / Cannon")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(7)]
[Attack("3r2ykw")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class GrapeshotCannon : WeaponCard
{
}
