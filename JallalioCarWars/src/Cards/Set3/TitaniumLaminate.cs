/*
 * Structure card that returns one extra side-specific defense die in the combat defense phase
 * only, and RuleResult.None otherwise.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Titanium / Laminate")]
[Card(CardType.Structure)]
[BuildPoint(3)]
[Text("When attacked on this side, add [1dK] to your defense roll.")]
[Durability(5)]
[NumberPerColor(4)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class TitaniumLaminate : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Same rule as Light Steel Plate with different attributes, such as durability 5. Replace
        // makes "this side" read "your <NameString> side", and "k" matches the [1dK] in the text.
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
