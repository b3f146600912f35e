/*
 * Declares a shred weapon card entirely by attributes. Its attack is one combined dice string with
 * no separate count argument, and the empty body leaves behaviour to WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Light Machine Gun / Incendiary Rounds")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(3)]
[Attack("1r2y")]
[Text("When attacking with this, add 1 [T] tires.")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class LightMachineGunIncendiaryRounds : WeaponCard
{

}
