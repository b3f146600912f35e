/*
 * Gives derived weapon cards a rule that applies only in the CombatAttack phase. It grants 2 extra
 * re-rolls scoped to this card instance, and every other phase returns RuleResult.None.
 */
using System;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Linked
{
    public abstract class TwoReRollWeaponCard : WeaponCard
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase  == RoundSequence.CombatAttack)
            {
                // IsApplicableWeapon compares against this card instance.
                return new RuleResult { Text = new[] { BodyText[0].Replace(" this ", " your " + NameString + " ") }, ExtraReRolls = 2, IsApplicableWeapon = (o) => o == this };
            }
            return RuleResult.None;
        }
    }
}
