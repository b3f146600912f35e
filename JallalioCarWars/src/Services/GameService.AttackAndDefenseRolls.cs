/*
 * Builds and resolves a car's attack and defence dice rolls in combat. RollForAttack starts from
 * the weapon's attack dice and adds bonus dice from active cards that match the crew, weapon and
 * distance. It rolls, then rerolls the worst non-hit die, first with weapon and card rerolls and
 * then with ace tokens. RollForDefense starts from speed dice plus the extra defence passed in,
 * adds card dice for the attacked side, and rerolls non-shield dice while the attack is still
 * defendable. Both methods mark cards Used and spend dashboard tokens, so each call changes the
 * car's state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
	#region Methods

	/// <summary>
	/// Returns RollResult.None when neither the weapon nor any bonus card adds anything to the
	/// roll; otherwise it returns the result after all rerolls.
	/// </summary>
	private RollResult RollForAttack(Actor<Car> actor, Card crew, CardStatus weaponCardStatus, Target target)
	{
		var weaponCard = (WeaponCard) weaponCardStatus.Card;
		var rollRequest = weaponCard.AttackDice;

		// Bonuses are ordered by card Id, so the log order and the Used marking follow card order.
		// Only cards that carry some extra attack dice or flat bonus are taken.
		foreach (var bonus in actor.Object.State.Active()
			.Select(o => (CardStatus: o.Value, Rules: o.Value.Card.GetRules(RoundSequence.CombatAttack)))
			.Where(o => o.Rules.IsApplicableCrew(crew) && o.Rules.IsApplicableWeapon(weaponCard) && o.Rules.IsApplicableDistance(target.DistanceToBody) && o.Rules.ExtraAttackDice.Any())
			.OrderBy(o => o.CardStatus.Card.Id))
		{
			// The flat Plus and the extra dice are logged separately, since one card may give
			// both.
			if (bonus.Rules.ExtraAttackDice.Plus > 0)
			{
				Log.Line(() => $"- Gaining {bonus.Rules.ExtraAttackDice.Plus} for {bonus.CardStatus.Card.NameMarkdown}");
			}

			if (bonus.Rules.ExtraAttackDice.TotalDice > 0)
			{
				Log.Line(() => $"- Gaining {bonus.Rules.ExtraAttackDice.ToMarkdownString()} for {bonus.CardStatus.Card.NameMarkdown}");
			}

			rollRequest += bonus.Rules.ExtraAttackDice;
			// This assigns rather than sets, so a card that is not single-use per round ends with
			// Used false.
			bonus.CardStatus.Used = bonus.Rules.SingleUsePerRound;
		}

		if (!rollRequest.Any())
		{
			return RollResult.None;
		}

		// The hit statistics hold the cards' flat bonus already.
		var stats = rollRequest.GetQuickStatistics();

		var statsDamage = weaponCard.GetDamageStatistics(stats, AttackResult.None);

		// The damage mean minus the hit mean and the flat bonus is the part of the expected damage
		// that does not come from hits. It is shown only when it is nonzero and the weapon has a
		// wrench special.
		var specialMean = ObjectUtility.NullIfDefault(statsDamage.Mean - (stats.Hit.Mean + weaponCard.AttackPlus.BasicCount))?.NullIfValue(_ => weaponCard.WrenchSpecial() == null);

		Log.Line(() => $"- Rolling {rollRequest.ToMarkdownString()} for attack ([{statsDamage.Min}..{statsDamage.Max}]{specialMean?.X(o => $" ~{o:0.0##} !{weaponCard.WrenchSpecial()}")} ~{statsDamage.Mean:0.0##} ![D]) ...");

		using (Log.Indent)
		{
			var result = Roller.Roll(rollRequest);
			// When the weapon deals wrench damage, wrench faces are ordered as useful results.
			var facesResults = ToAttackResultOrder(weaponCard.WrenchDamage != null, rollRequest.ToIndexedResult(result.DiceSet));
			DisplayRollResult(result, facesResults);

			// The last non-hit face in priority order is the die most worth rerolling. Wrench
			// faces are skipped when the weapon deals wrench damage. IsDefault means no die needs
			// a reroll.
			var lowestPriorityResult = facesResults.Where(o => o.Value.IsHit == false && (weaponCard.WrenchDamage == null || o.Value.IsWrench == false)).LastOrDefault();

			// The weapon's own two rerolls come first, and only when IsReRollTwoAttack is set
			// (Take of 1 or 0). Card rerolls follow, with reusable cards before single-use ones,
			// since false sorts first, then by Id.
			var rerollRules = new Queue<(CardStatus CardStatus, RuleResult Rules)>(
				new (CardStatus CardStatus, RuleResult Rules)[]
				{
					(weaponCardStatus, new RuleResult { ExtraReRolls = 2 })
				}.Take(weaponCardStatus.Card.IsReRollTwoAttack ? 1 : 0)
				.Concat(
					actor.Object.State.Active()
						.Select(o => (CardStatus: o.Value, Rules: o.Value.Card.GetRules(RoundSequence.CombatAttack)))
						.Where(o => o.Rules.IsApplicableCrew(crew) && o.Rules.IsApplicableWeapon(weaponCard) && o.Rules.ExtraReRolls > 0))
					.OrderBy(o => o.Rules.SingleUsePerRound)
					.ThenBy(o => o.CardStatus.Card.Id));

			var rerolls = 0;
			// A rule is dequeued only while a die still needs rerolling. If a reroll turns the
			// last bad die into a hit, the remaining rerolls are dropped and later cards stay
			// unused. For example, a card granting 2 rerolls whose first reroll hits leaves 1
			// reroll unspent.
			while (lowestPriorityResult.IsDefault == false)
			{
				if (rerollRules.Any() == false)
				{
					break;
				}
				var rerollRule = rerollRules.Dequeue();
				Log.Line(() => $"- Gaining {rerollRule.Rules.ExtraReRolls} for {rerollRule.CardStatus.Card.NameMarkdown}");
				rerolls += rerollRule.Rules.ExtraReRolls;
				rerollRule.CardStatus.Used = rerollRule.Rules.SingleUsePerRound;

				while (rerolls > 0)
				{
					// The toggled set marks only this die, so Reroll keeps every other face.
					var toggleSet = result.DiceSet.ToggleReRoll(lowestPriorityResult.Index);
					Log.Line(() => $"- Re-rolling ![{lowestPriorityResult.Value.Color.ToDisplayValue()}{(byte) result.DiceSet[lowestPriorityResult.Index].Value}] ...");
					rerolls--;
					result = Roller.Reroll(rollRequest, toggleSet);
					facesResults = ToAttackResultOrder(weaponCard.WrenchDamage != null, rollRequest.ToIndexedResult(result.DiceSet));
					DisplayRollResult(result, facesResults);
					lowestPriorityResult = facesResults.Where(o => o.Value.IsHit == false && (weaponCard.WrenchDamage == null || o.Value.IsWrench == false)).LastOrDefault();
					if (lowestPriorityResult.IsDefault)
					{
						break;
					}
				}
			}

			// Aces are spent only after the card rerolls and only when the weapon's own attack
			// rules allow ExtraReRollPerAce. Each token rerolls one die until no bad die is left
			// or the tokens run out.
			if (lowestPriorityResult.IsDefault == false && weaponCardStatus.Card.GetRules(RoundSequence.CombatAttack).ExtraReRollPerAce)
			{
				while (actor.Object.Dashboard.AceTokenCount > 0)
				{
					Log.Line(() => $"- Spending ![A] to re-roll ![{lowestPriorityResult.Value.Color.ToDisplayValue()}{(byte) result.DiceSet[lowestPriorityResult.Index].Value}] for {weaponCardStatus.Card.NameMarkdown} ...");
					actor.Object.Dashboard.AceTokenCount--;
					var toggleSet = result.DiceSet.ToggleReRoll(lowestPriorityResult.Index);
					result = Roller.Reroll(rollRequest, toggleSet);
					facesResults = ToAttackResultOrder(weaponCard.WrenchDamage != null, rollRequest.ToIndexedResult(result.DiceSet));
					DisplayRollResult(result, facesResults);
					lowestPriorityResult = facesResults.Where(o => o.Value.IsHit == false && (weaponCard.WrenchDamage == null || o.Value.IsWrench == false)).LastOrDefault();
					if (lowestPriorityResult.IsDefault)
					{
						break;
					}
				}
			}

			return result;
		}
	}

	/// <summary>
	/// rerollsForDistance is spent before card rerolls, and only that spending is labelled "for
	/// distance" in the log.
	/// </summary>
	private RollResult RollForDefense(Actor<Car> actor, Sides side, WeaponCard weaponCard, AttackResult attack, RollRequest extraDefense, int rerollsForDistance, float distance)
	{
		var isOutOfControl = false;
		// A car with no control tokens loses its speed dice.
		if (actor.Object.Dashboard.ControlTokenCount < 1)
		{
			Log.Line(() => $"Car is out of control and loses its pilot mod");
			isOutOfControl = true;
		}

		// Speed may be negative, so its absolute value sets the count of y dice. For example,
		// speed -2 gives "2y".
		var rollRequest = RollRequest.Parse(isOutOfControl == false ? $"{Math.Abs((int) actor.Object.Dashboard.Speed)}y" : "");
		rollRequest += extraDefense;

		// The active cards that defend this side against this weapon at this distance; the query is
		// lazy, so each use below sees the cards still active then.
		var defenseCards = actor.Object.State.Active()
			.Select(o => (CardStatus: o.Value, Sides: o.Key, Rules: o.Value.Card.GetRules(RoundSequence.CombatDefense)))
			.Where(o => (!o.Rules.IsSideSpecific || IsDefendSide(o.Sides, side)) && o.Rules.IsApplicableWeapon(weaponCard) && o.Rules.IsApplicableDistance(distance));

		foreach (var bonus in defenseCards
			.Select(o => (o.CardStatus, o.Rules, ExtraDice: o.Rules.ExtraDefenseDiceOverride(actor.Object, side, weaponCard) ?? o.Rules.ExtraDefenseDice))
			.Where(o => o.ExtraDice.TotalDice > 0)
			.OrderBy(o => o.CardStatus.Card.Id))
		{
			Log.Line(() => $"- Gaining {bonus.ExtraDice.ToMarkdownString()} for {bonus.CardStatus.Card.NameMarkdown}");
			rollRequest += bonus.ExtraDice;
			bonus.CardStatus.Used = bonus.Rules.SingleUsePerRound;
			// A card with durability that has run out and is not yet flipped is flipped in the
			// current round.
			if (bonus.CardStatus.Card.Durability is > 0 && bonus.CardStatus.Flipped == false && bonus.CardStatus.RemainingDurability == 0)
			{
				using (Log.Indent)
				{
					Log.Line(() => "- Flipped to no dice because no durability");
					bonus.CardStatus.Flip(Game.Rounds.Count);
				}
			}
		}

		// Returning here happens before card rerolls are counted, so reroll cards are not marked
		// Used.
		if (rollRequest.TotalDice == 0)
		{
			return RollResult.None;
		}

		// Defence rerolls come from the same defending cards as the dice; a single-use card is
		// marked Used.
		var cardRerolls = defenseCards
			.Where(o => o.Rules.ExtraReRolls > 0)
			.Sum(o =>
			{
				// Sum enumerates the lazy query again, so a card flipped above is counted only if
				// it is still active.
				o.CardStatus.Used = o.Rules.SingleUsePerRound;
				return o.Rules.ExtraReRolls;
			});
		var rerolls = rerollsForDistance + cardRerolls;

		var statsShield = rollRequest.GetQuickStatistics().SkidShield;

		Log.Line(() => $"- Rolling {rollRequest.ToMarkdownString()} to defend ([{statsShield.Min}..{statsShield.Max}] ~{statsShield.Mean:0.0##} !{Icon.Result.SkidShield})...");
		using (Log.Indent)
		{
			var result = Roller.Roll(rollRequest);
			var facesResults = ToDefendingResultOrder(rollRequest.ToIndexedResult(result.DiceSet));
			DisplayRollResult(result, facesResults);

			// Shield icons cancel attack results, and rerolling continues while something
			// defendable remains and rerolls or aces are left.
			var modifiedAttack = attack.Negate(result.IconCount.SkidShield);
			while (modifiedAttack.AnyDefendable() && (rerolls > 0 || actor.Object.Dashboard.AceTokenCount > 0))
			{
				// Rerolling stops when the roll shows neither hit nor wrench icons.
				if (result.IconCount.Hit == 0)
				{
					if (result.IconCount.Wrench == 0)
					{
						break;
					}
				}
				// After ToDefendingResultOrder, the last non-shield face is the lowest-value die.
				var lowestResult = facesResults.Where(o => o.Value.IsSkidShield == false).Last();
				var toggleSet = result.DiceSet.ToggleReRoll(lowestResult.Index);
				if (rerolls > 0)
				{
					if (rerollsForDistance > 0)
					{
						Log.Line(() => $"- Re-rolling ![{lowestResult.Value.Color.ToDisplayValue()}{(byte) result.DiceSet[lowestResult.Index].Value}] for distance ...");
						rerollsForDistance--;
					}
					else
					{
						Log.Line(() => $"- Re-rolling ![{lowestResult.Value.Color.ToDisplayValue()}{(byte) result.DiceSet[lowestResult.Index].Value}] ...");
					}
					rerolls--;
				}
				else if (actor.Object.Dashboard.AceTokenCount > 0)
				{
					Log.Line(() => $"- Spending ![A] to re-roll ![{lowestResult.Value.Color.ToDisplayValue()}{(byte) result.DiceSet[lowestResult.Index].Value}] ...");
					// The first active defence card by Id with ExtraReRollPerAce adds one more
					// reroll per ace spent. So one ace with such a card gives this reroll plus one
					// more.
					var rExtraRollPerAce = actor.Object.State.Active().Select(o => new { CardStatus = o.Value, Rules = o.Value.Card.GetRules(RoundSequence.CombatDefense) }).OrderBy(o => o.CardStatus.Card.Id).Where(o => o.Rules.ExtraReRollPerAce).FirstOrDefault();
					if (rExtraRollPerAce is not null)
					{
						using (Log.Indent)
						{
							Log.Line(() => $"- Gaining 1 for {rExtraRollPerAce.CardStatus.Card.NameMarkdown}");
							rerolls++;
						}
					}
					actor.Object.Dashboard.AceTokenCount--;
				}

				// Both branches reach this point, so each loop pass rerolls exactly one die and
				// recomputes the negated attack.
				result = Roller.Reroll(rollRequest, toggleSet);
				facesResults = ToDefendingResultOrder(rollRequest.ToIndexedResult(result.DiceSet));
				DisplayRollResult(result, facesResults);
				modifiedAttack = attack.Negate(result.IconCount.SkidShield);
			}

			return result;
		}
	}

	/// <summary>
	/// A side-specific card defends only against attacks on the side it is mounted on.
	/// </summary>
	private static bool IsDefendSide(Sides cardSide, Sides attackedSide) => (cardSide & attackedSide) != 0;

	#endregion

}
