/*
 * A crew gear card that shows a damage-transfer option at the start of each round without
 * performing it.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because neither the both-alive check nor moving damage between crew is implemented.
/// </summary>
[IncompleteRules]
[Name("Taco!")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text("As long as both of your crew members are still alive, you may move 1 [!] from one crew member to the other at the start of the round.")]
[TechLevel(5)]
public class Taco : Card
{
	/// <summary>
	/// Only StartOfRound returns the text. Every other phase returns RuleResult.None.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.StartOfRound => new()
		{
			Text =
			[
				BodyText[0],
			],
		},
		_ => RuleResult.None,
	};
}
