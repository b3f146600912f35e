/*
 * A Shred weapon card defined only by attributes that inherits all handling from WeaponCard.
 */
namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// The tire bonus and fire special are text and attributes only. No override applies them.
/// </summary>
[Name("Heavy Machine Gun / Incendiary Rounds")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(5)]
[Attack("ryy")]
[Text("When attacking with this, add 2 [T] tires.")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class HeavyMachineGunIncendiaryRounds : WeaponCard
{
}
