/*
 * Coating upgrade card that adds one defense die during CombatDefense while the attacked side
 * still has armor; every other phase returns RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Armory;

[Name("EM / Distortion Field"), Card(CardType.Upgrade, CardSubtype.Coating), BuildPoint(3), Text("When attacked on any side that has at least 1 armor point remaining, add [1dK] to your defense roll. When attacked by a SHOCK weapon, add [1dW] instead."), TechLevel(9), TechCapability(TechCapabilities.Electronics), TechCapability(TechCapabilities.HighPowerDensity), TechCapability(TechCapabilities.Nanotech)]
public class EMDistortionField : Card
{
	/// <summary>
	/// The delegate checks armor per attack. At One or above, a SHOCK weapon gives "w", one white
	/// die, and any other subtype gives "k", one black die. At Zero the delegate returns null
	/// rather than a roll.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatDefense => new RuleResult { Text = [BodyText[0]], ExtraDefenseDiceOverride = (car, side, weaponCard) => car.Dashboard.Armor[side] >= ArmorLevel.One ? RollRequest.Parse(weaponCard.Subtype == CardSubtype.Shock ? "w" : "k") : null},
			_ => RuleResult.None,
		};
	}
}
