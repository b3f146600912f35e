/*
 * Structure card whose only rule fires in the CombatDefense phase. It adds three extra defense
 * dice, and IsSideSpecific limits them to the side the card covers.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Playmat
{
    [Name("Ballistic Shell"), Card(CardType.Structure), BuildPoint(4), Text("When attacked on this side, add [1dY], [1dG], and [1dB] to your defense roll."), Durability(2), NumberPerColor(4), TechLevel(7), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class BallisticShell : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // The spaces around " this " keep the swap to the whole word, so the shown line
                // names the card instead. The string "ygb" lines up with the [1dY], [1dG] and
                // [1dB] named in the text.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, ExtraDefenseDice = RollRequest.Parse("ygb"), IsSideSpecific = true };
            }
            return RuleResult.None;
        }
    }
}
