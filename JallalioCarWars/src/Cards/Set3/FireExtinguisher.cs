/*
 * Accessory card that, in the combat phase, returns its text and sets
 * PayTwoControlExtinguishOneFire; every other phase returns RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Fire Extinguisher")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text("During your combat phase, you may spend 2 [#] to extinguish 1 fire.")]
[Durability(3)]
[TechLevel(6)]
public class FireExtinguisher : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // The flag is set in the same result as the text, so the option and its reminder always
        // come in the same phase.
        if (phase == RoundSequence.Combat)
            return new()
            {
                Text = new[] { BodyText[0] },
                PayTwoControlExtinguishOneFire = true
            };
        
        return Rules.RuleResult.None;
    }
}
