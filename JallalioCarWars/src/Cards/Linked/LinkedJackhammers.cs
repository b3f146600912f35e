/*
 * Slug weapon card defined by attributes alone: the two-argument Attack form, a re-roll text line,
 * a front-or-back restriction, and two tech capabilities.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked / Jackhammers")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(6)]
[Attack(3, "3r")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class LinkedJackhammers : WeaponCard
{
}
