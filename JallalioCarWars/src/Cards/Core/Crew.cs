/*
 * Driver and gunner crew cards in four tiers, Rookie, Amateur, Veteran and Legend, whose crew
 * point costs rise 0, 2, 4, 6. Each card that overrides GetRules returns a RuleResult only for the
 * phases it affects and RuleResult.None for the rest. The gunner rules set IsApplicableCrew to
 * compare against the card instance itself, so each bonus is tied to that one gunner. Gunner text
 * also swaps " this " for " your " plus NameString.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

// The Rookie driver costs no crew points and has no Text attribute and no GetRules override.
[Name("Rookie"), Card(CardType.Crew, CardSubtype.Driver), CrewPoint(0)]
#pragma warning disable CS0618
[Durability(3)]
#pragma warning restore CS0618
public class RookieDriver : Card {}

[Name("Amateur"), Card(CardType.Crew, CardSubtype.Driver), CrewPoint(2), Text("Take 1 [#] and 1 [A] during the _Take Control_ step."), Durability(3)]
public class AmateurDriver : Card
{
	/// <summary>
	/// This result leaves Text unset and only sets the token counts, one ace and one control token.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.TakeControl => new RuleResult { AceTokens = 1, ControlTokens = 1 },
			_ => RuleResult.None,
		};
	}
}

[Name("Veteran"), Card(CardType.Crew, CardSubtype.Driver), CrewPoint(4), Text("Take 2 [A] during the _Take Control_ step."), Text("Each time you pay 1 [A] for a defense re-roll, you get 1 additional re-roll."), Durability(3)]
public class VeteranDriver : Card
{
	/// <summary>
	/// The CombatDefense result reads BodyText[1], the second of the card's two Text lines. The
	/// TakeControl result sets AceTokens to 2 and leaves Text unset.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.TakeControl => new RuleResult { AceTokens = 2 },
			RoundSequence.CombatDefense => new RuleResult { Text = [BodyText[1]], ExtraReRollPerAce = true },
			_ => RuleResult.None,
		};
	}
}

[Name("Legend"), Card(CardType.Crew, CardSubtype.Driver), CrewPoint(6), Text("Add [1dW] to each of your defense rolls."), Durability(3)]
public class LegendDriver : Card
{
	/// <summary>
	/// ExtraDefenseDice is parsed from "w", one white die, matching the card's [1dW]. It is set
	/// only for CombatDefense.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatDefense => new RuleResult { Text = [BodyText[0]], ExtraDefenseDice = RollRequest.Parse("w")},
			_ => RuleResult.None,
		};
	}
}

// The Rookie gunner mirrors the Rookie driver: zero crew points, no text and no rule override.
[Name("Rookie"), Card(CardType.Crew, CardSubtype.Gunner), CrewPoint(0)]
#pragma warning disable CS0618
[Durability(3)]
#pragma warning restore CS0618
public class RookieGunner : Card {}

[Name("Amateur"), Card(CardType.Crew, CardSubtype.Gunner), CrewPoint(2), Text("When this gunner attacks, you may re-roll 2 dice."), Durability(3)]
public class AmateurGunner : Card
{
	/// <summary>
	/// For example, "When this gunner attacks, you may re-roll 2 dice." becomes "When your " +
	/// NameString + " gunner attacks, ...". IsApplicableCrew limits the 2 re-rolls to this card.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatAttack => new RuleResult { Text = [BodyText[0].Replace(" this ", " your "+NameString+" ")], ExtraReRolls = 2, IsApplicableCrew = (o) => o == this},
			_ => RuleResult.None,
		};
	}
}

[Name("Veteran"), Card(CardType.Crew, CardSubtype.Gunner), CrewPoint(4), Text("When this gunner attacks, add [1dY] and [1dB]."), Durability(3)]
public class VeteranGunner : Card
{
	/// <summary>
	/// "yb" asks for one yellow and one blue die, the [1dY] and [1dB] of the card text.
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatAttack => new RuleResult { Text = [BodyText[0].Replace(" this ", " your "+NameString+" ")], ExtraAttackDice = RollRequest.Parse("yb"), IsApplicableCrew = (o) => o == this},
			_ => RuleResult.None,
		};
	}
}

[Name("Legend"), Card(CardType.Crew, CardSubtype.Gunner), CrewPoint(6), Text("When this gunner attacks, add 2 [*]."), Durability(3)]
public class LegendGunner : Card
{
	/// <summary>
	/// Unlike the other gunners, the dice string is the bare digit "2" with no color letter, while
	/// the text promises 2 [*].
	/// </summary>
	protected override RuleResult GetRules(RoundSequence phase)
	{
		return phase switch
		{
			RoundSequence.CombatAttack => new RuleResult { Text = [BodyText[0].Replace(" this ", " your "+NameString+" ")], ExtraAttackDice = RollRequest.Parse("2"), IsApplicableCrew = (o) => o == this},
			_ => RuleResult.None,
		};
	}
}
