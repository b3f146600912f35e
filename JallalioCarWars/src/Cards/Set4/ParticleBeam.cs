/*
 * A Laser weapon card built from attributes alone, inheriting all behavior from WeaponCard.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// The reduction in range re-rolls is only a Text line. This class sets nothing that enforces it.
/// </summary>
[Name("Particle Beam")]
[Card(CardType.Weapon, CardSubtype.Laser)]
[BuildPoint(3)]
[Attack(1, "ryy")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class ParticleBeam : WeaponCard
{
}
