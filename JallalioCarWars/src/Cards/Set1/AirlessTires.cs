/*
 * Wheels upgrade marked IncompleteRules whose MovementAdjustSpeed rule reports only its first
 * body-text line. No other RuleResult field is set, and every other phase gets RuleResult.None.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [IncompleteRules][Name("Airless Tires"), Card(CardType.Upgrade, CardSubtype.Wheels), BuildPoint(1), Text("Tire damage does not affect your maximum speed."), TechLevel(6)]
    public class AirlessTires : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.MovementAdjustSpeed)
            {
                return new RuleResult { Text = new[] { this.BodyText[0] } };
            }
            return RuleResult.None;
        }
    }
}
