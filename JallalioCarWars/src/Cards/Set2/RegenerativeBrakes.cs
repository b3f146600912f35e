/*
 * Accessory card marked IncompleteRules whose MovementDrive rule carries only its first body-text
 * line. It sets no other RuleResult field, and every other phase gets RuleResult.None.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set2
{
    [IncompleteRules][Name("Regenerative / Brakes"), Card(CardType.Accessory), BuildPoint(1), Text("Ignore 1 [$] when making a maneuver at speed 2 or less."), Durability(2), TechLevel(6), TechCapability(TechCapabilities.PrecisionMachining), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class RegenerativeBrakes : Card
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
