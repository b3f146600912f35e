/*
 * Driver card that asks for a roll parsed from "k" at take control. It shows all three text lines
 * joined by spaces as one string.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[Name("Mamba")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(1)]
[Text("During the _Take Control_ step, roll [1dK]:")]
[Text("[X] = take 1 [#],")]
[Text("[*] = take 1 [A]")]
[Durability(3)]
public class Mamba : Card
{
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase is RoundSequence.TakeControl
			? new RuleResult
			{
				Text = [ Utility.Join(this.BodyText, " ") ],
				RollForResult = RollRequest.Parse("k"),
				ProcessResult = o => new RuleResult
				{
					ControlTokens = o.IconCount.Wrench.NullIfDefault(),
					AceTokens = o.IconCount.Hit.NullIfDefault(),
				},
			}
			: RuleResult.None;
	}
}
