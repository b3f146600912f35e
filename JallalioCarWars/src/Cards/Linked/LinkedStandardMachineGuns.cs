/*
 * Shred weapon card set by attributes only: attack dice, a Tire special, a re-roll text line, and
 * a PrecisionMachining requirement.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked Standard / Machine Guns")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(4)]
[Attack("2bkw")]
[Special(Damage.Tire)]
[Text("[X] = 1[T] tires")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class LinkedStandardMachineGuns : WeaponCard
{
}
