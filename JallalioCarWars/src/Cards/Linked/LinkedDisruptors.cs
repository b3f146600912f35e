/*
 * Shock weapon card made only of attributes: an attack dice string, a Basic damage special, and
 * text for the converted result, self-damage on two specials, and two re-rolls.
 */
namespace Jallalio.CarWars.Cards.Linked;

[Name("Linked / Disruptors")]
[Card(CardType.Weapon, CardSubtype.Shock)]
[BuildPoint(5)]
[Attack("ygbk")]
[Special(Damage.Basic)]
[Text("[X] = [*]")]
[Text("If you roll 2 [X], this takes 1 [!] after the attack is resolved.")]
[Text("When attacking with this weapon, you may re-roll 2 dice.")]
[Durability(3)]
[NumberPerColor(2)]
[TechLevel(9)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class LinkedDisruptors : WeaponCard
{
}
