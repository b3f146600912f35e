/*
 * Frame upgrade whose drive-step rule returns its text and a CollisionOnSide callback that yields
 * a Fire result for qualifying sides.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set4;

[Name("Flame Jets")]
[Card(CardType.Upgrade, CardSubtype.Frame)]
[BuildPoint(1)]
[Text("When the front or rear of your car touches a heavy obstacle or wall, a [&] starts on that obstacle on the side that is touching your car. Do this before you resolve collision damage.")]
[TechLevel(6)]
public class FlameJets : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        if (phase == RoundSequence.MovementDrive)
            return new()
            {
                Text = new[] { BodyText[0] },
                CollisionOnSide = side =>
                    Sides.FrontBack.HasFlag(side)
                        ? AttackResult.Fire
                        : AttackResult.None
            };
        
        return Rules.RuleResult.None;
    }
}
