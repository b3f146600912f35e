/*
 * A coating upgrade with the same structure as Fire Resistant Coating, but it swaps to a white die
 * against LASER weapons instead of FIRE.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// The tech requirements differ from the fire coating: exotic chemistry and nanotech.
/// </summary>
[Name("Laser Reflective / Coating")]
[Card(CardType.Upgrade, CardSubtype.Coating)]
[BuildPoint(3)]
[Text("When attacked on any side that has at least 1 armor point remaining, add [1dK] to your defense roll. When attacked by a LASER weapon, add [1dW] instead.")]
[TechLevel(9)]
[TechCapability(TechCapabilities.ExoticChemistry)]
[TechCapability(TechCapabilities.Nanotech)]
public class LaserReflectiveCoating : Card
{
/// <summary>
/// The override is evaluated per attack, using the defending car, the side hit and the weapon used.
/// </summary>
protected override RuleResult GetRules(RoundSequence phase) => phase switch
{
	RoundSequence.CombatDefense => new()
	{
		Text = [BodyText[0]],
		ExtraDefenseDiceOverride = (Car car, Sides side, WeaponCard weaponCard) =>
		{
			// A side below ArmorLevel.One gets nothing, whatever the attacking weapon.
			if (car.Dashboard.Armor[side] < ArmorLevel.One)
			{
				// Null means no extra defense die for this attack.
				return null;
			}

			// A Laser weapon hitting an armored side yields "w". Fire or any other subtype yields
			// "k", so this coating gives no special help against fire.
			return RollRequest.Parse(weaponCard.Subtype == CardSubtype.Laser ? "w" : "k");
		},
	},
	_ => RuleResult.None,
};
}
