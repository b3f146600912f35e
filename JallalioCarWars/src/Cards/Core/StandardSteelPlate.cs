/*
 * Defines one structure card whose only rule is extra defense dice during Combat Defense, limited
 * to the side the card is on through IsSideSpecific.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("Standard / Steel Plate")]
[Card(CardType.Structure)]
[BuildPoint(2)]
[Text($"When attacked on this side, add [1d{Die.Yellow}] to your defense roll.")]
[Durability(2)]
[NumberPerColor(4)]
[TechLevel(5)]
[TechCapability(TechCapabilities.Welding)]
public class StandardSteelPlate : Card
{
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatDefense
            ? new() { Text = [BodyText[0].Replace(" this ", $" your {NameString} ")], ExtraDefenseDice = RollRequest.Parse("y"), IsSideSpecific = true }
            : RuleResult.None;
}
