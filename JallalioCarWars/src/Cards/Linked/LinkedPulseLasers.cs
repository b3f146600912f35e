/*
 * Laser weapon card built from attributes only: the two-argument Attack form and a Fire special,
 * with text covering damage conversion, defender range re-rolls, and two re-rolls.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked / Pulse Lasers")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(7)]
[Attack(1, "ry4b")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class LinkedPulseLasers : WeaponCard
{
}
