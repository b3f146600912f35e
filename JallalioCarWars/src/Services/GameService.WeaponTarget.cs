/*
 * Picks which active weapon or sidearm an actor's car fires during combat, and at which opponent,
 * or decides not to attack. Four tiers are tried in order of preference, and each is built the
 * same way. First, each candidate card is paired with the live targets that lie in its arc and
 * meet its range restrictions. Next, the highest-cost cards are kept. Finally, the card whose
 * nearest target is closest is taken, and the first tier with a result wins.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using Box2DSharp.Collision.Collider;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;
using Box2DSharp.Dynamics.Contacts;
using Microsoft.Extensions.DependencyInjection;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Cards.Core;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;
using Card = Jallalio.CarWars.Cards.Card;

#pragma warning disable CS8509

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    /// <summary>
    /// Returns the chosen card's side key, its status and its nearest reachable target, or null
    /// when no tier finds a card with any target.
    /// </summary>
    private (Sides Side, CardStatus Status, Target Target)? ChooseWeaponTarget(Actor<Car> actor, Target[] targets, Card crew)
    {
        // Dead opponents are dropped once here, so every tier below considers only live cars.
        targets = targets.Where(o => o.Actor.Object.IsAlive).ToArray();
        // This is lazy so the crew card's combat-attack rules are fetched only if the sidearm tier
        // actually checks a hand cannon's arc.
        Lazy<RuleResult> crewRules = new Lazy<RuleResult>(() => crew.GetRules(RoundSequence.CombatAttack, null));
        // Cars with no control tokens count as out of control, and the first tier prefers them as
        // targets.
        Target[] outOfControlTargets = targets.Where(o => o.Actor.Object.Dashboard.ControlTokenCount == 0).ToArray();
        // Ranking: the highest cost group wins outright, then the card in it whose nearest target
        // is closest. For example, weapons costing 6, 6 and 3 with nearest targets at 4, 2 and 1
        // pick the 6-cost one at 2, and the 3-cost weapon is never considered. OrderBy is stable,
        // so ties keep the order of Active(). Weapon cost is the build point cost, falling back to
        // crew point cost, then 0.
        var options = actor.Object.State.Active()
            .Where(o => o.Value.Card.Type == CardType.Weapon)
            .Select(o => new
            {
                Side = o.Key,
                Status = o.Value,
                Targets = outOfControlTargets.Where(oo => oo.FromSides.HasFlag(o.Key)).Where(oo => IsRestrictionSatisfied(o.Value.Card.Restrictions, oo.DistanceToBody)).OrderBy(oo => oo.DistanceToBody).ToArray()
            })
            .Where(o => o.Targets.Any())
            .ToArray()
            .GroupBy(o => o.Status.Card.BuildPointCost ?? o.Status.Card.CrewPointCost ?? 0)
            .OrderByDescending(o => o.Key)
            .FirstOrDefault()
            ?.OrderBy(o => o.Targets.First().DistanceToBody)
            .FirstOrDefault()
            ?.X(o => new
            {
                o.Side,
                o.Status,
                Target = o.Targets.First()
            });
        // Each tier returns as soon as it finds a pairing, so later tiers run only when earlier
        // ones find nothing.
        if (options != null)
        {
            if (Log.Verbose)
            {
                Log.Debug("Attack with the highest-cost weapon that is able to target an out-of-control opponent.");
            }

            return (options.Side, options.Status, options.Target);
        }

        // A card whose Restrictions is null fails the == true test, so only weapons explicitly
        // limited to Range1 or Range2 enter this tier.
        options = actor.Object.State.Active()
            .Where(o => o.Value.Card.Type == CardType.Weapon)
            .Where(o => o.Value.Card.Restrictions?.Any(oo => oo is Restriction.Range1 or Restriction.Range2) == true)
            .Select(o => new
            {
                Side = o.Key,
                Status = o.Value,
                Targets = targets.Where(oo => oo.FromSides.HasFlag(o.Key)).Where(oo => IsRestrictionSatisfied(o.Value.Card.Restrictions, oo.DistanceToBody)).OrderBy(oo => oo.DistanceToBody).ToArray()
            })
            .Where(o => o.Targets.Any())
            .ToArray()
            .GroupBy(o => o.Status.Card.BuildPointCost ?? o.Status.Card.CrewPointCost ?? 0)
            .OrderByDescending(o => o.Key)
            .FirstOrDefault()
            ?.OrderBy(o => o.Targets.First().DistanceToBody)
            .FirstOrDefault()
            ?.X(o => new
            {
                o.Side,
                o.Status,
                Target = o.Targets.First()
            });
        if (options != null)
        {
            if (Log.Verbose)
            {
                Log.Debug("Attack with the highest-cost limited-range weapon that is able to target any opponent.");
            }

            return (options.Side, options.Status, options.Target);
        }

        // This is the last weapon tier: any weapon with a reachable target, whatever its range
        // limits.
        options = actor.Object.State.Active()
            .Where(o => o.Value.Card.Type == CardType.Weapon)
            .Select(o => new
            {
                Side = o.Key,
                Status = o.Value,
                Targets = targets.Where(oo => oo.FromSides.HasFlag(o.Key)).Where(oo => IsRestrictionSatisfied(o.Value.Card.Restrictions, oo.DistanceToBody)).OrderBy(oo => oo.DistanceToBody).ToArray()
            })
            .Where(o => o.Targets.Any())
            .ToArray()
            .GroupBy(o => o.Status.Card.BuildPointCost ?? o.Status.Card.CrewPointCost ?? 0)
            .OrderByDescending(o => o.Key)
            .FirstOrDefault()
            ?.OrderBy(o => o.Targets.First().DistanceToBody)
            .FirstOrDefault()
            ?.X(o => new
            {
                o.Side,
                o.Status,
                Target = o.Targets.First()
            });
        if (options != null)
        {
            if (Log.Verbose)
            {
                Log.Debug("Attack with the highest-cost weapon that is able to target any opponent.");
            }

            return (options.Side, options.Status, options.Target);
        }

        // The hand cannon entry is added to the car's active cards so it competes with them, and
        // only sidearm-type cards pass the filter. Sidearms ignore their own side key and reach
        // targets on the left or right. A hand cannon also reaches front and back when the crew
        // rules set IsAnyArcHandCannon. Cost here prefers crew point cost over build point cost.
        options = actor.Object.State.Active()
            .Append(HandCannon.Value)
            .Where(o => o.Value.Card.Type == CardType.Sidearm)
            .Select(o => new
            {
                Side = o.Key,
                Status = o.Value,
                Targets = targets.Where(oo => oo.FromSides.HasFlag(Sides.Left) || oo.FromSides.HasFlag(Sides.Right) || o.Value.Card is Jallalio.CarWars.Cards.Core.HandCannon && crewRules.Value.IsAnyArcHandCannon && (oo.FromSides.HasFlag(Sides.Front) || oo.FromSides.HasFlag(Sides.Back))).Where(oo => IsRestrictionSatisfied(o.Value.Card.Restrictions, oo.DistanceToBody)).OrderBy(oo => oo.DistanceToBody).ToArray()
            })
            .Where(o => o.Targets.Any())
            .ToArray()
            .GroupBy(o => o.Status.Card.CrewPointCost ?? o.Status.Card.BuildPointCost ?? 0)
            .OrderByDescending(o => o.Key)
            .FirstOrDefault()
            ?.OrderBy(o => o.Targets.First().DistanceToBody)
            .FirstOrDefault()
            ?.X(o => new
            {
                o.Side,
                o.Status,
                Target = o.Targets.First()
            });
        if (options != null)
        {
            if (Log.Verbose)
            {
                Log.Debug("Attack with the highest-cost sidearm that is able to target any opponent.");
            }

            return (options.Side, options.Status, options.Target);
        }

        if (Log.Verbose)
        {
            Log.Debug("Do not attack this turn.");
        }

        return null;
    }
}
