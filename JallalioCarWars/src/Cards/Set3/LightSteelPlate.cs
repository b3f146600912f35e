/*
 * Structure card that, in the combat defense phase only, returns a side-specific extra defense
 * die; other phases return RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Light / Steel Plate")]
[Card(CardType.Structure)]
[BuildPoint(1)]
[Text("When attacked on this side, add [1dK] to your defense roll.")]
[Durability(1)]
[NumberPerColor(4)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Welding)]
public class LightSteelPlate : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Replace turns "this side" into "your <NameString> side"; "k" is the single die named
        // [1dK] in the text.
        if (phase == RoundSequence.CombatDefense)
            return new()
            {
                Text = new[] { BodyText[0].Replace(" this ", $" your {NameString} ") },
                ExtraDefenseDice = RollRequest.Parse("k"),
                IsSideSpecific = true
            };
        
        return Rules.RuleResult.None;
    }
}
