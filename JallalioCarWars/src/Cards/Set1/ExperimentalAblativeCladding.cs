/*
 * Structure card that, during CombatDefense, adds two extra defense dice to rolls against the side
 * it occupies. Other phases return RuleResult.None.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Experimental / Ablative Cladding"), Card(CardType.Structure), BuildPoint(3), Text("When attacked on this side, add [2dK] to your defense roll."), Durability(4), NumberPerColor(4), TechLevel(8), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.ExoticChemistry)]
    public class ExperimentalAblativeCladding : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // "kk" repeats one letter to request two dice, matching the [2dK] in the text.
                // Carbon Laminate's "k" requests only one.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, ExtraDefenseDice = RollRequest.Parse("kk"), IsSideSpecific = true };
            }
            return RuleResult.None;
        }
    }
}
