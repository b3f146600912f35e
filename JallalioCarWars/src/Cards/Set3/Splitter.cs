/*
 * Front-only accessory whose only rule grants three Ace tokens in the Take Control step. It
 * returns no Text, and every other phase gets RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Splitter")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text("Take 3 [A] during the _Take Control_ step.")]
[Restriction(Restriction.FrontOnly)]
[Durability(1)]
[TechLevel(5)]
public class Splitter : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        if (phase == RoundSequence.TakeControl)
            return new()
            {
                AceTokens = 3
            };

        return Rules.RuleResult.None;
    }
}
