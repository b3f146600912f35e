/*
 * Frame upgrade that, in MovementDrive, supplies its text plus a per-side collision callback.
 * Every other phase returns RuleResult.None.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Bumper Spikes"), Card(CardType.Upgrade, CardSubtype.Frame), BuildPoint(1), Text("When the front or rear of your car touches a heavy obstacle, that obstacle takes 1 [*] additional collision damage."), Durability(3), TechLevel(5), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.Welding)]
    public class BumperSpikes : Card
    {
        protected override RuleResult GetRules(RoundSequence phase)
        {
            if (phase == RoundSequence.MovementDrive)
            {
                // HasFlag is true when every bit of the given side lies within Sides.FrontBack. In
                // that case the callback yields AttackResult.Basic, otherwise AttackResult.None. A
                // side value of zero also passes this test.
                return new RuleResult { Text = new[] { this.BodyText[0] }, CollisionOnSide = (side) => Sides.FrontBack.HasFlag(side) ? AttackResult.Basic : AttackResult.None };
            }
            return RuleResult.None;
        }
    }
}
