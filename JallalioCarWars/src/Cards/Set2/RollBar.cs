/*
 * Upgrade card whose only rule is a reminder during the movement drive step, built from both Text
 * lines; other phases return RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[IncompleteRules]
[Name("Roll Bar")]
[Card(CardType.Upgrade, CardSubtype.Frame)]
[BuildPoint(1)]
[Text("When resolving collision damage, roll [1dW].")]
[Text("Reduce the damage to your car by 1 for each [$].")]
[TechLevel(5)]
[TechCapability(TechCapabilities.Welding)]
public class RollBar : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Join(" ") merges the two body lines with a single space into one Text entry, so the
        // reminder shows as a single string rather than two.
        if (phase == RoundSequence.MovementDrive)
            return new()
            {
                Text = new[] { BodyText.Join(" ") },
            };
        
        return Rules.RuleResult.None;
    }
}
