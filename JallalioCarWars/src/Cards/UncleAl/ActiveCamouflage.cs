using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.UncleAl;

[Name("Active / Camouflage")]
[Card(CardType.Upgrade, CardSubtype.Coating)]
[BuildPoint(2)]
[Text("When attacked on any side that has at least 1 armor point remaining, add [1dK] to your defense roll.")]
[TechLevel(9)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.Nanotech)]
public class ActiveCamouflage : Card
{
	protected override RuleResult GetRules(RoundSequence phase) => phase switch
	{
		RoundSequence.CombatDefense => new()
		{
			Text = [BodyText[0]],
			ExtraDefenseDiceOverride = (Car car, Sides side, WeaponCard _) =>
			{
				// A side at zero armor gets no extra die. A null result means no extra defense dice.
				if (car.Dashboard.Armor[side] < ArmorLevel.One)
				{
					return null;
				}

				// One black die, matching the [1dK] in the card text.
				return RollRequest.Parse("k");
			},
		},
		_ => RuleResult.None,
	};
}
