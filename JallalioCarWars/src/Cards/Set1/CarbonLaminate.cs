/*
 * Structure card that adds one extra defense die in CombatDefense, scoped by IsSideSpecific to
 * attacks on its own side.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Carbon / Laminate"), Card(CardType.Structure), BuildPoint(2), Text("When attacked on this side, add [1dK] to your defense roll."), Durability(3), NumberPerColor(4), TechLevel(7), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class CarbonLaminate : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // Replace matches " this " only with a space on each side. If the first body-text
                // line lacks that exact form, it is shown unchanged.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, ExtraDefenseDice = RollRequest.Parse("k"), IsSideSpecific = true };
            }
            return RuleResult.None;
        }
    }
}
