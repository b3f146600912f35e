/*
 * An accessory card whose single rule hook reports its maneuver text during the drive step of
 * movement.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set4;

/// <summary>
/// Incomplete because the removed driving die is shown as text, not applied to the roll.
/// </summary>
[IncompleteRules]
[Name("High-Torque / Differential")]
[Card(CardType.Accessory)]
[BuildPoint(2)]
[Text("When making a maneuver, remove 1 [Y] from your driving roll.")]
[Durability(1)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class HighTorqueDifferential : Card
{
	/// <summary>
	/// Every other phase returns RuleResult.None, so the card stays silent outside MovementDrive.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.MovementDrive => new()
		{
			Text =
			[
				BodyText[0],
			],
		},
		_ => RuleResult.None,
	};
}
