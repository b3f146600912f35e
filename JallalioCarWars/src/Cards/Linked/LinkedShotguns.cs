/*
 * Shred weapon card declared entirely by attributes: attack dice, a Tire special, a two-dice
 * re-roll line, and a Range2 restriction.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked / Shotguns")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(2)]
[Attack("bkw")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Restriction(Restriction.Range2)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class LinkedShotguns : WeaponCard
{
}
