/*
 * A gear card for crew that shows its on-foot defense text during combat defense without changing
 * any dice.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because the on-foot condition and the added die are not modeled.
/// </summary>
[IncompleteRules]
[Name("Plated Vest")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text("When on foot, add [1dB] to your defense roll.")]
[TechLevel(5)]
public class PlatedVest : Card
{
	/// <summary>
	/// No ExtraDefenseDice is set, so the [1dB] in the text is never rolled by this result.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatDefense => new()
		{
			Text =
			[
				BodyText[0],
			],
		},
		_ => RuleResult.None,
	};
}
