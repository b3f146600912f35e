/*
 * Declares the accessory cards, each through attributes for its name, card type, cost, printed
 * text, durability and tech requirements, plus a GetRules override. GetRules maps a round phase to
 * a RuleResult that carries display text and rule flags, dice or predicates for that phase. Any
 * phase a card does not handle returns RuleResult.None. The same card can answer several phases:
 * Superbooster, for example, grants ace tokens at Take Control and sets its acceleration flag at
 * Movement Adjust Speed.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("Dynamic / Suspension")]
[Card(CardType.Accessory)]
[BuildPoint(2)]
[Text($"Take 1 [{Constant.Control}] during the _Take Control_ step.")]
[Text($"Also take [{Constant.Ace}] equal to the highest terrain level your car is overlapping.")]
[Durability(1)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class DynamicSuspension : Card
{
    /// <summary>
    /// Only the Take Control phase yields anything. It grants one control token and shows only the
    /// second body-text entry.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.TakeControl
            ? new() { ControlTokens = 1, Text = [BodyText[1]] }
            : RuleResult.None;
}

[Name("Targeting / Computer")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Caveat($"This does not affect sidearms.")]
[Text($"You may add [1d{Die.Black}] to one of your attacks each round.")]
[Durability(1)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Electronics)]
public class TargetingComputer : Card
{
    /// <summary>
    /// The shown text is the body text plus a sidearm note, joined with spaces into a single
    /// string. The weapon predicate accepts only CardType.Weapon, so Sidearm cards never qualify.
    /// SingleUsePerRound limits the extra dice to one attack per round.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new()
            {
                Text = [EnumerableUtility.Concat(BodyText, new[] { "(This does not affect sidearms.)" }).Join(" ")],
                ExtraAttackDice = RollRequest.Parse("b"),
                IsApplicableWeapon = o => o.Type == CardType.Weapon,
                SingleUsePerRound = true,
            }
            : RuleResult.None;
}

[Name(nameof(Superbooster))]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text($"Take 1 [{Constant.Ace}] during the _Take Control_ step.")]
[Text($"Ignore powerplant damage from hard accelerating.")]
[Restriction(Restriction.FrontOnly)]
[Durability(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Superbooster : Card
{
    /// <summary>
    /// Take Control grants one ace token and sets no text. Movement Adjust Speed sets only the
    /// acceleration flag and its line of text.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase switch
        {
            RoundSequence.TakeControl => new() { AceTokens = 1 },
            RoundSequence.MovementAdjustSpeed => new() { Text = ["Ignore powerplant damage from hard accelerating."], IgnoreHardAccelerationPowerPlantDamage = true },
            _ => RuleResult.None,
        };
}

[Name("Automatic / Fire Suppressor")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text($"During the _Manage Fires_ step, when a fire deals damage to any side of your car, apply the damage to this card instead and extinguish that fire.")]
[Durability(3)]
[TechLevel(6)]
public class AutomaticFireSuppressor : Card
{
    /// <summary>
    /// The replacement predicate matches only InternalDamageTarget.Fire. The text names the card
    /// through NameString instead of saying "this card".
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.ManageFires
            ? new()
            {
                Text = [$"When a fire deals damage to any side of your car, apply the damage to your {NameString} instead and extinguish that fire."],
                IsDamageReplacement = o => o is InternalDamageTarget.Fire,
            }
            : RuleResult.None;
}

[Name("Advanced / Brakes")]
[Card(CardType.Accessory)]
[BuildPoint(1)]
[Text($"Take 1 [{Constant.Ace}] during the _Take Control_ step.")]
[Text($"Ignore tire damage from hard braking.")]
[Restriction(Restriction.BackOnly)]
[Durability(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class AdvancedBrakes : Card
{
    /// <summary>
    /// This has the same shape as Superbooster, but the Movement Adjust Speed flag covers braking
    /// tire damage instead.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase switch
        {
            RoundSequence.TakeControl => new() { AceTokens = 1 },
            RoundSequence.MovementAdjustSpeed => new() { Text = ["Ignore tire damage from hard braking."], IgnoreHardBrakingTireDamage = true },
            _ => RuleResult.None,
        };
}

[Name("Armored / Beer Refrigerator")]
[Card(CardType.Accessory)]
[BuildPoint(0)]
[Text($"When making a maneuver, add [1d{Die.Black}] to your driving roll.")]
[Text($"When one of your crew members takes damage, apply it to this card first.")]
[Durability(2)]
[TechLevel(6)]
public class ArmoredBeerRefrigerator : Card
{
    /// <summary>
    /// The movement predicate passes only values above zero, so 0 and negatives get no extra dice.
    /// Replacing " this " with spaces on both sides swaps only the standalone word for the card's
    /// name. The damage predicate covers the Crew, Driver and Gunner targets.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase switch
        {
            RoundSequence.MovementDrive => new()
            {
                Text = [BodyText[0]],
                ExtraMovementDice = RollRequest.Parse("b"),
                IsApplicableMovement = o => o > 0,
            },
            RoundSequence.TakingDamage => new()
            {
                Text = [BodyText[1].Replace(" this ", $" your {NameString} ")],
                IsDamageReplacement = o => o is InternalDamageTarget.Crew or InternalDamageTarget.Driver or InternalDamageTarget.Gunner,
            },
            _ => RuleResult.None,
        };
}
