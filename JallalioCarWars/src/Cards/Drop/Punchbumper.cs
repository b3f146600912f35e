/*
 * Frame upgrade whose movement drive rule shows its text and supplies a CollisionOnSide callback.
 * Other phases return RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Drop;

[Name("Punchbumper")]
[Card(CardType.Upgrade, CardSubtype.Frame)]
[BuildPoint(1)]
[Text("When the front or rear of your car touches a heavy obstacle or wall, a [@] occurs on that obstacle (apply converted damage to the side that is touching your car). Do this before you resolve collision damage.")]
[TechLevel(5)]
public class Punchbumper : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.MovementDrive
			? new RuleResult
			{
				Text = [ this.BodyText[0] ],
				CollisionOnSide = side => Sides.FrontBack.HasFlag(side) ? AttackResult.Blast : AttackResult.None,
			}
			: RuleResult.None;
	}
}
