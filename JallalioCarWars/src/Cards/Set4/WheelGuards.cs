/*
 * An upgrade card with two hooks. It grants ace tokens at Take Control, and during combat defense
 * it adds a die only when the incoming weapon is SHRED.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Only the second Text line is shown as rule text. The token grant is applied through AceTokens
/// without text.
/// </summary>
[Name("Wheel Guards")]
[Card(CardType.Upgrade)]
[BuildPoint(1)]
[Text("During the _Take Control_ step, take 2 [A] tokens.")]
[Text("Add [1dY] to defense rolls when attacked by a SHRED weapon.")]
[TechLevel(5)]
public class WheelGuards : Card
{
	/// <summary>
	/// TakeControl sets AceTokens = 2 directly, so that phase carries no Text entry.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.TakeControl   => new() { AceTokens = 2 },
		RoundSequence.CombatDefense => new()
		{
			Text =
			[
				BodyText[1],
			],
			ExtraDefenseDiceOverride = (_, _, weapon) =>
			{
				// The override receives car, side and weapon, and only the weapon subtype matters
				// here.
				if (weapon.Subtype != CardSubtype.Shred)
				{
					// Returning null means the defense roll gets no extra dice for non-SHRED
					// attacks.
					return null;
				}

				// A Shred attack on any side gets one yellow die.
				return RollRequest.Parse("y");
			},
		},
		_ => RuleResult.None,
	};
}
