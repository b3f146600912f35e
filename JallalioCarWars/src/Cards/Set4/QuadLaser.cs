/*
 * A Laser weapon card with the same special and re-roll text as Particle Beam, defined only by
 * attributes.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// It differs from Particle Beam in cost, attack dice, the Large capability and the front-or-back
/// restriction.
/// </summary>
[Name("Quad Laser")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(7)]
[Attack(1, "ryyyy")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class QuadLaser : WeaponCard
{
}
