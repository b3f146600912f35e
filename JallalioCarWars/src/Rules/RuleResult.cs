/*
 * Carries a card rule's effect as init-only settings: token counts, re-rolls, optional payment
 * flags, extra dice, and predicates or callbacks that limit where the effect applies. Unset
 * callbacks return neutral answers, such as no dice or filters that accept everything, except
 * ProcessResult, which throws NotImplementedException when invoked unset.
 */
using System;
using System.Runtime.CompilerServices;

using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Rules;
public class RuleResult
{
    /// <summary>
    /// Shared empty result; Any reports false for it because its tokens are null and its Text is
    /// empty.
    /// </summary>
    public static RuleResult None { get; } = new RuleResult();

    public int? AceTokens { get; init; }
    public int? ControlTokens { get; init; }
    public int ExtraReRolls { get; init; }
    public bool IsSideSpecific { get; init; }
    public bool SingleUsePerRound { get; init; }
    public bool IgnoreHardAccelerationPowerPlantDamage { get; init; }
    public bool IgnoreHardBrakingTireDamage { get; init; }
    public bool PayOneControlToIgnoreHardSpeedChangeDamage { get; init; }
    public bool PayTwoAceToIgnoreOneWrench { get; init; }
    public bool PayThreeAceToIgnoreOneSkid { get; init; }
    public bool PayTwoControlExtinguishOneFire { get; init; }
    public bool PayTwoAceToIgnoreOneLossOfControlFromCollision { get; init; }
    public bool ExtraReRollPerAce { get; init; }
    public int ExtraCrewDurability { get; init; }
    public int ExtraArmor { get; init; }
    public bool IsAnyArcHandCannon { get; init; }
    /// <summary>
    /// Checks only the two token counts and Text, treating null and zero tokens alike. A result
    /// that carries only ExtraReRolls or ExtraArmor still reports false.
    /// </summary>
    public bool Any()
    {
        if ((AceTokens ?? 0) != 0) return true;
        if ((ControlTokens ?? 0) != 0) return true;
        if (Text.Any()) return true;
        return false;
    }
    public IEnumerable<string> Text { get; init; } = new string[0];

    public RollRequest RollForResult { get; init; } = RollRequest.None;
    public Func<RollResult, RuleResult> ProcessResult { get; init; } = _ => throw new NotImplementedException();

    public RollRequest ExtraMovementDice { get; init; } = RollRequest.None;
    public Func<Dashboard, int> ExtraAce { get; init; } = _ => 0;
    public Predicate<Maneuver> IsApplicableMovement { get; init; } = _ => false;

    public RollRequest ExtraAttackDice { get; init; } = RollRequest.None;
    public RollRequest CollisionShieldDefenseDice { get; init; } = RollRequest.None;
    public Predicate<WeaponCard> IsApplicableWeapon { get; init; } = _ => true;
    public Predicate<float> IsApplicableDistance { get; init; } = _ => true;
    public Predicate<Card> IsApplicableCrew { get; init; } = _ => true;

    public RollRequest ExtraDefenseDice { get; init; } = RollRequest.None;
    public Func<Car, Sides, WeaponCard, RollRequest?> ExtraDefenseDiceOverride { get; init; } = (_, _, _) => default;
    public Predicate<InternalDamageTarget> IsDamageReplacement { get; init; } = _ => false;
    public Func<Sides, AttackResult> CollisionOnSide { get; init; } = _ => AttackResult.None;

    /// <summary>
    /// Builds a new result from AceTokens, ControlTokens and Text only; every other property of the
    /// sum takes its default. For example, 2 aces plus unset aces gives 2.
    /// </summary>
    public static RuleResult operator +(RuleResult a, RuleResult b) => new RuleResult
    {
        AceTokens = Combine(Add, a.AceTokens, b.AceTokens),
        ControlTokens = Combine(Add, a.ControlTokens, b.ControlTokens),
        Text = Combine(Union, a.Text, b.Text)
    };

    /// <summary>
    /// Treats null as absent rather than zero: two set values go through op, a single set value is
    /// returned as is, and two nulls give null, so 3 + null = 3.
    /// </summary>
    private static int? Combine(Func<int, int, int> op, int? a, int? b)
    {
        if (a != null)
        {
            if (b != null)
            {
                return op(a.Value, b.Value);
            }
            else
            {
                return a;
            }
        }
        else
        {
            return b;
        }
    }
    /// <summary>
    /// The same null-as-absent rule applied to reference types, which here means Text.
    /// </summary>
    private static T Combine<T>(Func<T, T, T> op, T a, T b) where T : class
    {
        if (a != null)
        {
            if (b != null)
            {
                return op(a, b);
            }
            else
            {
                return a;
            }
        }
        else
        {
            return b;
        }
    }
    private static int Add(int a, int b) => a + b;
    private static long Add(long a, long b) => a + b;
    private static bool Or(bool a, bool b) => a || b;
    /// <summary>
    /// Concatenates, drops duplicates and materialises an array, so ["a","b"] with ["b","c"] gives
    /// a, b, c.
    /// </summary>
    private static IReadOnlyList<T> Union<T>(IEnumerable<T> a, IEnumerable<T> b) => a.Concat(b).Distinct().ToArray();
}
