/*
 * Accessory card that, in CombatAttack, grants 1 extra re-roll. It shows its first body-text line
 * with the caveat text appended in parentheses.
 */
using System;
using System.Linq;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Advanced / Firing Interface"), Card(CardType.Accessory), BuildPoint(1), Caveat("This does not affect sidearms."), Text("Once per attack, you may re-roll 1 die."), Durability(1), TechLevel(8), TechCapability(TechCapabilities.Electronics)]
    public class AdvancedFiringInterface : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.CombatAttack)
            {
                // The applicability test accepts any card whose Type is CardType.Weapon, so one
                // result from this card covers every such weapon.
                return new RuleResult { Text = new[] { BodyText[0].Append(" (" + this.CaveatText + ")") }, ExtraReRolls = 1, IsApplicableWeapon = (o) => o.Type == CardType.Weapon };
            }
            return RuleResult.None;
        }
    }
}
