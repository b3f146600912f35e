/*
 * Declares a fire weapon card purely as attributes, restricted to range 2, with an empty body that
 * inherits everything else from WeaponCard.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Fire Lance")]
[Card(CardType.Weapon, CardSubtype.Fire)]
[BuildPoint(4)]
[Attack(2, "ybk")]
[Special(Damage.Fire)]
[Text("[X] = [&]")]
[Restriction(Restriction.Range2)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
public class FireLance : WeaponCard
{

}
