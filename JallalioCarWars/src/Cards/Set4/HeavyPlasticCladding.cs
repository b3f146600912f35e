/*
 * Structure card that adds two extra side-specific defense dice during combat defense only; other
 * phases return RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set4;

[Name("Heavy / Plastic Cladding")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Text("When attacked on this side, add [1dY] and [1dR] to your defense roll.")]
[Durability(1)]
[NumberPerColor(4)]
[TechLevel(7)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class HeavyPlasticCladding : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Replace makes the shown text read "on your <NameString> side", "yr" mirrors the [1dY]
        // and [1dR] of the card line, and IsSideSpecific limits the bonus by side.
        if (phase == RoundSequence.CombatDefense)
            return new()
            {
                Text = new[] { BodyText[0].Replace(" this ", $" your {NameString} ") },
                ExtraDefenseDice = RollRequest.Parse("yr"),
                IsSideSpecific = true
            };
        
        return Rules.RuleResult.None;
    }
}
