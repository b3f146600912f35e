/*
 * Accessory card that, in CombatDefense, inspects the acting car's state to decide whether to add
 * one extra defense die.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Playmat
{
    [Name("Off-Road / Suspension"), Card(CardType.Accessory), BuildPoint(1), Text("When your car is overlapping (1) or higher or you are out of control (or if both conditions are true), add [1dY] to your defense rolls."), Durability(1), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class OffRoadSuspension : Card
    {
        public override RuleResult GetRules(RoundSequence phase, Actor<Car> actor)
        {
            if (phase == RoundSequence.CombatDefense)
            {
                // One "y" die is added when MaxTerrainLevel is above 0 or the dashboard's
                // ControlTokenCount is 0. The text is shown either way. With a null actor, both
                // lifted comparisons are false, so RollRequest.None is used.
                return new RuleResult { Text = new[] { BodyText[0] }, ExtraDefenseDice = actor?.MaxTerrainLevel > 0 || actor?.Object.Dashboard.ControlTokenCount == 0 ? RollRequest.Parse("y") : RollRequest.None };
            }
            return RuleResult.None;
        }
    }
}
