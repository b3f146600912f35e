/*
 * Accessory card that contributes a rule only in the movement drive step, returning its single
 * text line with no mechanical fields set.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[IncompleteRules]
[Name("Thundercat / Battery")]
[Card(CardType.Accessory)]
[BuildPoint(2)]
[Text("Once during your movement phase, you may spend 1 [#] and 1 [A] token to drive straight one car length.")]
[Restriction(Restriction.FrontOnly)]
[Durability(1)]
[TechLevel(8)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[TechCapability(TechCapabilities.ExoticChemistry)]
public class ThundercatBattery : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Any phase other than MovementDrive falls through to RuleResult.None, so this text
        // appears only in that step.
        if (phase == RoundSequence.MovementDrive)
            return new()
            {
                Text = new[] { BodyText[0] },
            };

        return Rules.RuleResult.None;
    }
}
