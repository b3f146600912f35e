/*
 * Upgrade card whose TakingDamage rule marks it as a replacement target for damage aimed at tires.
 * Every other phase returns RuleResult.None.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Wheel Hubs"), Card(CardType.Upgrade), BuildPoint(2), Text("When you take tire damage, apply it to this card first."), Durability(2), TechLevel(5)]
    public class WheelHubs : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.TakingDamage)
            {
                // The IsDamageReplacement predicate returns true only for
                // InternalDamageTarget.Tires and false for every other target.
                return new RuleResult { Text = new[] { this.BodyText[0].Replace(" this ", " your " + this.NameString + " ") }, IsDamageReplacement = (o) => o == InternalDamageTarget.Tires };
            }
            return RuleResult.None;
        }
    }
}
