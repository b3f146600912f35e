/*
 * Structure card that adds extra defense dice only in the combat defense phase and returns
 * RuleResult.None in all others.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Heavy / Steel Plate")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Text("When attacked on this side, add [1dG] and [1dY] to your defense roll.")]
[Durability(3)]
[NumberPerColor(4)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
public class HeavySteelPlate : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Replace makes the text read "on your <NameString> side", "gy" mirrors the [1dG] and
        // [1dY] in the card line, and IsSideSpecific ties the bonus to a side.
        if (phase == RoundSequence.CombatDefense)
            return new()
            {
                Text = new[] { BodyText[0].Replace(" this ", $" your {NameString} ") },
                ExtraDefenseDice = RollRequest.Parse("gy"),
                IsSideSpecific = true
            };
        
        return Rules.RuleResult.None;
    }
}
