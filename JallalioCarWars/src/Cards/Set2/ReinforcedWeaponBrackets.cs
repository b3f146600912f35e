/*
 * Mount upgrade marked IncompleteRules that, in the TakingDamage phase, returns only its text. No
 * dice roll or damage change happens in this code, and other phases get RuleResult.None.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set2
{
    [IncompleteRules][Name("Reinforced / Weapon Brackets"), Card(CardType.Upgrade, CardSubtype.Mount), BuildPoint(1), Text("When one of your equipped weapons would take damage, roll [1dY]. If you roll a [$], reduce that damage by 1."), TechLevel(5), TechCapability(TechCapabilities.Welding)]
    public class ReinforcedWeaponBrackets : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.TakingDamage)
            {
                return new RuleResult { Text = new[] { this.BodyText[0] } };
            }
            return RuleResult.None;
        }
    }
}
