/*
 * An upgrade card that takes part only in the Take Control step. There it returns its two speed
 * conditions as text and sets no mechanical field.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Marked incomplete because the speed-based control gain is shown to players only as text.
/// </summary>
[IncompleteRules]
[Name("Gyroscopic / Stabilizer")]
[Card(CardType.Upgrade)]
[BuildPoint(1)]
[Text("During the _Take Control_ step:")]
[Text("If you are at speed 4, take 1 [#].")]
[Text("If you are at speed 5, take 2 [#].")]
[TechLevel(6)]
public class GyroscopicStabilizer : Card
{
/// <summary>
/// BodyText[0] is the step header, which the phase already implies. Entries 1 and 2 are joined with
/// a space into one line.
/// </summary>
protected override RuleResult GetRules(RoundSequence phase) => phase switch
{
	RoundSequence.TakeControl => new()
	{
		Text =
		[
			BodyText[1] + " " + BodyText[2],
		],
	},
	_ => RuleResult.None,
};
}
