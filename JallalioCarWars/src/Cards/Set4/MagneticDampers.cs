/*
 * Accessory card whose only rule, in the movement drive step, returns its single text line and
 * sets no other field of the result; every other phase returns RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set4;

[IncompleteRules]
[Name("Magnetic / Dampers")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text("When making a driving roll for a maneuver, you may re-roll 1 die.")]
[Durability(1)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class MagneticDampers : Card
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
