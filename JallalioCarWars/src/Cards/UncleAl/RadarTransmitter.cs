/*
 * A sidearm weapon that shows a follow-up bonus rule during combat attack, with its caveat
 * appended.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// Incomplete because the bonus on the next attack against the same target is only described, not
/// tracked.
/// </summary>
[IncompleteRules]
[Name("Radar / Transmitter")]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack("rbb")]
[Text("If you use this for your first attack on your turn, add 1[*] to the next attack you make this turn against the same target.")]
[Caveat("This does not affect sidearms.")]
[TechLevel(8)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
[Restriction(Restriction.SideArcFire)]
public class RadarTransmitter : WeaponCard
{
	/// <summary>
	/// BodyText[0] has " this " replaced by the card name, then the caveat is appended in
	/// parentheses through StringUtility.Append.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatAttack => new()
		{
			Text =
			[
				StringUtility.Append(BodyText[0].Replace(" this ", $" your {NameString} "), $" ({CaveatText})"),
			],
		},
		_ => RuleResult.None,
	};
}
