/*
 * A driver crew card that marks the speed-adjust step so that hard speed changes can be paid for
 * with control.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// CrewPoint replaces BuildPoint because this is crew, not equipment.
/// </summary>
[Name("Ghost")]
[Card(CardType.Crew, CardSubtype.Driver)]
[CrewPoint(1)]
[Text("When hard braking or hard accelerating, you may pay 1 [#] instead of taking damage to your tires or power plant.")]
[Durability(2)]
public class Ghost : Card
{
	/// <summary>
	/// The flag PayOneControlToIgnoreHardSpeedChangeDamage carries the whole rule, and the text is
	/// passed along unchanged.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.MovementAdjustSpeed => new()
		{
			Text = [BodyText[0]],
			PayOneControlToIgnoreHardSpeedChangeDamage = true,
		},
		_ => RuleResult.None,
	};
}
