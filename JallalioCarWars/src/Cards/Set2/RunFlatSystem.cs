/*
 * Upgrade card that answers two phases through a switch expression; any other phase falls to the
 * discard arm and returns RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[IncompleteRules]
[Name("Run-Flat / System")]
[Card(CardType.Upgrade, CardSubtype.Wheels)]
[BuildPoint(2)]
[Text("Take 1 [A] during the _Take Control_ step.")]
[Text("If your tires are at 0 at the start of the round, set your tires to 1.")]
[TechLevel(6)]
public class RunFlatSystem : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // At StartOfRound only BodyText[1] is shown. The first line's effect is not shown as text;
        // it is given as AceTokens = 1 in the TakeControl arm instead.
        return phase switch
        {
            RoundSequence.StartOfRound =>
                new()
                {
                    Text = new[] { BodyText[1] }
                },
            RoundSequence.TakeControl =>
                new()
                {
                    AceTokens = 1
                },
            _ =>
                Rules.RuleResult.None
        };

    }
}
