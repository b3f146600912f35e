/*
 * Wheels upgrade whose only rule fires in the TakeControl phase. It grants a fixed 2 ace tokens
 * and shows one line of body text.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Playmat
{
    [Name("Off-Road / Tires"), Card(CardType.Upgrade, CardSubtype.Wheels), BuildPoint(1), Text("Take 2 [A] during the _Take Control_ step."), Text("Also take [A] equal to the highest terrain level your car is overlapping."), TechLevel(6)]
    public class OffRoadTires : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.TakeControl)
            {
                // Only BodyText[1] is shown, so this card relies on having at least two body-text
                // lines.
                return new RuleResult { AceTokens = 2, Text = new[] { this.BodyText[1] } };
            }
            return RuleResult.None;
        }
    }
}
