/*
 * Accessory card marked IncompleteRules whose rule fires only during MovementDrive. It sets
 * nothing but Text, so only the wording is reported, and other phases return RuleResult.None.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [IncompleteRules][Name("Aerodynamic / Fairings"), Card(CardType.Accessory), BuildPoint(1), Text("Ignore 1 [X] when making a maneuver at speed 4 or 5."), Durability(1), TechLevel(5)]
    public class AerodynamicFairings : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.MovementDrive)
            {
                return new RuleResult { Text = new[] { this.BodyText[0] } };
            }
            return RuleResult.None;
        }
    }
}
