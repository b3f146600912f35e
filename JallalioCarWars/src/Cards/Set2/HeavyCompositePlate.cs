/*
 * Structure card whose only rule, given during combat defense, adds extra defense dice; every
 * other phase returns RuleResult.None.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Heavy / Composite Plate")]
[Card(CardType.Structure)]
[BuildPoint(4)]
[Text("When attacked on this side, add [2dB] and [1dK] to your defense roll.")]
[Durability(1)]
[NumberPerColor(4)]
[TechLevel(7)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class HeavyCompositePlate : Card
{
    protected override Rules.RuleResult GetRules(RoundSequence phase)
    {
        // Replace rewrites "on this side" as "on your <NameString> side". The spaces stop it from
        // matching "this" inside another word, and "bbk" mirrors the text's [2dB] plus [1dK].
        if (phase == RoundSequence.CombatDefense)
            return new()
            {
                Text = new[] { BodyText[0].Replace(" this ", $" your {NameString} ") },
                ExtraDefenseDice = RollRequest.Parse("bbk"),
                IsSideSpecific = true
            };
        
        return Rules.RuleResult.None;
    }
}
