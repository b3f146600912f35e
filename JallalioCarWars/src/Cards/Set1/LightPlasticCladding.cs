/*
 * Structure card granting one extra defense die in CombatDefense. IsSideSpecific limits the die to
 * attacks on the card's own side.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Light / Plastic Cladding"), Card(CardType.Structure), BuildPoint(2), Text("When attacked on this side, add [1dB] to your defense roll."), Durability(1), NumberPerColor(4), TechLevel(7), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class LightPlasticCladding : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // The first body-text line has " this " replaced by "your" plus NameString. "b"
                // matches the single [1dB] die the text names.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, ExtraDefenseDice = RollRequest.Parse("b"), IsSideSpecific = true };
            }
            return RuleResult.None;
        }
    }
}
