/*
 * Structure card that adds one extra defense die. This happens only in the CombatDefense phase,
 * and IsSideSpecific keeps it to attacks on the side where the card sits.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Road
{
    [Name("Kinetic Diffuser"), Card(CardType.Structure), BuildPoint(4), Text("When attacked on this side, add [1dG] to your defense roll."), Durability(7), NumberPerColor(4), TechLevel(8), TechCapability(TechCapabilities.AdvancedMaterials), TechCapability(TechCapabilities.ExoticChemistry)]
    public class KineticDiffuser : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // Matching " this " with its spaces turns "this side" into "your", NameString,
                // "side". The single "g" requests one die, matching the [1dG] in the text.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, ExtraDefenseDice = RollRequest.Parse("g"), IsSideSpecific = true };
            }
            return RuleResult.None;
        }
    }
}
