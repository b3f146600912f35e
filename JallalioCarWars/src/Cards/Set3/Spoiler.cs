/*
 * Accessory card with two phase rules chosen by a switch: one Ace token in Take Control, and in
 * the drive step its second text line plus PayThreeAceToIgnoreOneSkid.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Spoiler")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text("Take 1 [A] during the _Take Control_ step.")]
[Text("When you would lose 1 [#] as a result of a driving roll, you may instead spend 3 [A]. You may repeat this.")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[TechLevel(5)]
public class Spoiler : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // The first text line is never returned as text; AceTokens = 1 stands for it, as on
        // Run-Flat System. Any phase not matched falls to RuleResult.None.
        return phase switch
        {
            RoundSequence.TakeControl =>
                new()
                {
                    AceTokens = 1
                },
            RoundSequence.MovementDrive =>
                new()
                {
                    Text = new[] { BodyText[1] },
                    PayThreeAceToIgnoreOneSkid = true
                },
            _ =>
                Rules.RuleResult.None
        };

    }
}
