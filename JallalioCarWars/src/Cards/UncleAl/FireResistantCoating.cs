/*
 * A coating upgrade that adds one defense die in combat defense while the attacked side still has
 * armor. The die is white against FIRE weapons and black otherwise.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.UncleAl;

/// <summary>
/// The text's two sentences describe one choice: black by default, replaced by white for FIRE.
/// </summary>
[Name("Fire Resistant / Coating")]
[Card(CardType.Upgrade, CardSubtype.Coating)]
[BuildPoint(3)]
[Text("When attacked on any side that has at least 1 armor point remaining, add [1dK] to your defense roll. When attacked by a FIRE weapon, add [1dW] instead.")]
[TechLevel(7)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class FireResistantCoating : Card
{
	/// <summary>
	/// The override runs per attack with the defending car, the attacked side and the attacking
	/// weapon.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatDefense => new()
		{
			Text = [BodyText[0]],
			ExtraDefenseDiceOverride = (Car car, Sides side, WeaponCard weaponCard) =>
			{
				// Armor is read for the specific side, so a side stripped to zero loses the bonus
				// even if other sides keep armor.
				if (car.Dashboard.Armor[side] < ArmorLevel.One)
				{
					// Null here means no extra die at all, not a fallback to the black die.
					return null;
				}

				// A Fire subtype weapon against a side with armor yields "w". Any other subtype,
				// such as Laser or Shred, yields "k".
				return RollRequest.Parse(weaponCard.Subtype == CardSubtype.Fire ? "w" : "k");
			},
		},
		_ => RuleResult.None,
	};
}
