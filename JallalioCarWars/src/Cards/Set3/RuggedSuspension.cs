/*
 * Accessory card whose only rule, in the movement drive step, returns its text line. No mechanical
 * field is set, so in this result the ignore-one rule is carried by text alone.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[IncompleteRules]
[Name("Rugged / Suspension")]
[Card(CardType.Accessory)]
[BuildPoint(2)]
[Text("When you roll 3 or more [$] as the result of a driving roll, ignore 1 [$].")]
[Durability(3)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class RuggedSuspension : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        if (phase == RoundSequence.MovementDrive)
            return new()
            {
                Text = new[] { BodyText[0] },
            };

        return Rules.RuleResult.None;
    }
}
