/*
 * Front-only structure card whose drive-step rule supplies a CollisionOnSide callback along with
 * its text.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Ramplate")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Text("When the front of your car touches a heavy obstacle or wall, that obstacle takes 2 [*] additional collision damage.")]
[Restriction(Restriction.FrontOnly)]
[Durability(3)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
public class Ramplate : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        if (phase == RoundSequence.MovementDrive)
            return new()
            {
                Text = new[] { BodyText[0] },
                CollisionOnSide = side => 
                    Sides.Front.HasFlag(side)
                        ? 2 * AttackResult.Basic 
                        : AttackResult.None
            };

        return Rules.RuleResult.None;
    }
}
