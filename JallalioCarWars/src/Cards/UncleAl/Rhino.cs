/*
 * A driver crew card that adds one black die to every defense roll.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Costs two crew points.
/// </summary>
[Name("Rhino")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(2)]
[Text("Add [1dK] to each of your defense rolls.")]
[Durability(3)]
public class Rhino : Card
{
	/// <summary>
	/// There is no IsSideSpecific flag or applicability filter, so the die applies to every attack
	/// defended during CombatDefense.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatDefense => new()
		{
			Text = [BodyText[0]],
			ExtraDefenseDice = RollRequest.Parse("k"),
		},
		_ => RuleResult.None,
	};
}
