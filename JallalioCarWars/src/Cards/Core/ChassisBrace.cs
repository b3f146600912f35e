/*
 * Frame upgrade card that acts only in MovementDrive, granting ExtraAce based on the current
 * speed; every other phase returns RuleResult.None.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("Chassis Brace"), Card(CardType.Upgrade, CardSubtype.Frame), BuildPoint(1), Text("Take an additional [A] each time you make a maneuver at speed 4 or 5."), TechLevel(5), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.Welding)]
public class ChassisBrace : Card
{
	/// <summary>
	/// ExtraAce casts Speed to int and yields 1 when ObjectUtility.IsBetween accepts it against the
	/// bounds 4 and 5, and 0 otherwise.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.MovementDrive => new RuleResult { Text = [BodyText[0]], ExtraAce = (o) => ObjectUtility.IsBetween((int)o.Speed, 4,5)?1:0 },
			_ => RuleResult.None,
		};
	}
}
