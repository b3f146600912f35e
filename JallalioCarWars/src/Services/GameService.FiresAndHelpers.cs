/*
 * Runs the fire step for a car and holds helpers that the other parts of GameService share,
 * reading and changing the shared Game, Log and World state. Fires are handled in two passes: the
 * player first pays control tokens to put out fires they chose, and then each fire still burning
 * is either absorbed by a card or deals one damage to that side. The other helpers rank dice
 * results so that the best ones come first, give body-local corner points for car sides, check
 * range limits and print debug listings of bodies and contacts. The small nested types carry
 * collision and contact details between the physics code and the rules.
 */
using Box2DSharp.Collision.Collider;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;
using Box2DSharp.Dynamics.Contacts;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    private static readonly object @lock = new object();

    /// <summary>
    /// Both passes visit the basic sides in shuffled order and stop at once, without checking the
    /// remaining sides, when the car dies or the game ends. The first pass runs only with a
    /// non-null response. For each side that is both requested in Extinguish and burning, it spends
    /// 2 control tokens while at least 2 remain. The second pass then deals with every fire still
    /// left.
    /// </summary>
    private void ManageFireIfExists(Actor<Car> actor, ManageFiresResponse response)
    {
        // The shuffle decides which fires get put out when tokens run short. For example, with 3
        // tokens and fire on both front and left, only the side drawn first is cleared, leaving 1
        // token.
        foreach (var side in Car.BasicSides.Shuffle())
        {
            if (response is not null && response.Extinguish.HasFlag(side))
            {
                if (actor.Object.Dashboard.State[side].HasFlag(SideStates.Fire))
                {
                    if (actor.Object.Dashboard.ControlTokenCount >= 2)
                    {
                        if (!actor.Object.IsAlive)
                        {
                            // This is break, not continue, so no further side is paid for once the
                            // car is dead.
                            break;
                        }
                        if (IsGameOver)
                        {
                            break;
                        }

                        actor.Object.Dashboard.ControlTokenCount -= 2;
                        // Masking out only the Fire flag keeps any other state flags on that side.
                        actor.Object.Dashboard.State.Set(side, actor.Object.Dashboard.State[side] & ~SideStates.Fire);
                        //we're removing fire here because we're paying for this in control tokens
                        Log.Line(() => $"- Extinguished fire on **{side.ToNameValue().ToLowerInvariant()}** side with 2 !{Icon.Token.Control}.");
                    }
                }
            }
        }

        // Sides cleared in the first pass no longer carry the Fire flag, so this pass skips them.
        // It also runs when response is null, in which case every burning side is handled here.
        foreach (var side in Car.BasicSides.Shuffle())
        {
            if (actor.Object.Dashboard.State[side].HasFlag(SideStates.Fire))
            {
                if (!actor.Object.IsAlive)
                {
                    break;
                }
                if (IsGameOver)
                {
                    break;
                }

                //try damage replacements first
                var cardStatus = actor.Object.State.Active()
                    .Select(o => o.Value)
                    .Where(o => o.Card.GetRules(RoundSequence.ManageFires).IsDamageReplacement(InternalDamageTarget.Fire))
                    .OrderBy(o => o.Card.Id) //stable choice
                    .FirstOrDefault();

                if (cardStatus is not null)
                {
                    // Each absorbed fire adds one damage to the card. For example, a card with
                    // durability 2 absorbs two fires, and on the second one its remaining
                    // durability reaches 0, so it is flipped with the current round count.
                    cardStatus.Damage += 1;
                    if (cardStatus.RemainingDurability.Value is 0)
                    {
                        cardStatus.Flip(Game.Rounds.Count);
                    }
                    actor.Object.Dashboard.State.Set(side, actor.Object.Dashboard.State[side] & ~SideStates.Fire);
                    //we're removing fire here because we report it in damage rule
                    Log.Line(() => $"- {cardStatus.Card.NameMarkdown} extinguished fire on **{side.ToNameValue().ToLowerInvariant()}** side.");
                }
                else
                {
                    // The burn is recorded per car and per side before the damage is applied, so
                    // the statistics count it even if the damage ends the car.
                    Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(side).FireBurns += 1;
                    Log.Line(() => "- Fire burning on " + side.ToNameValue() + ".");

                    // The indent nests the damage log lines under the burn line.
                    using (Log.Indent)
                    {
                        ApplyDamage(actor.Object, side, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts dice results so the most useful ones come first. The order is doubles that hit, then
    /// other hits, then the bot's re-roll priority for the die colour, then singles before doubles,
    /// and finally the original index to break ties. For example, a single miss at index 0, a
    /// single hit at index 1 and a double hit at index 2 come out as 2, 1, 0.
    /// </summary>
    private IndexedValue<DiceResult>[] ToManeuverResultOrder(IEnumerable<IndexedValue<DiceResult>> value)
    {
        return value
            .OrderByDescending(o => o.Value.IsDouble && o.Value.IsHit)
            .ThenByDescending(o => o.Value.IsHit)
            .ThenByDescending(o => BotService.ReRollPriority(BotStep.Maneuvering, o.Value.Color))
            .ThenByDescending(o => !o.Value.IsDouble)
            .ThenBy(o => o.Index)
            .ToArray();
    }

    /// <summary>
    /// When isWrenchSpecial is set, wrench results, with doubles first, rank ahead of all hits.
    /// Otherwise the order is the same as in the maneuvering ranking, but uses the attacking
    /// re-roll priority.
    /// </summary>
    private IndexedValue<DiceResult>[] ToAttackResultOrder(bool isWrenchSpecial, IEnumerable<IndexedValue<DiceResult>> value)
    {
        if (isWrenchSpecial)
        {
            return value
                .OrderByDescending(o => o.Value.IsDouble && o.Value.IsWrench)
                .ThenByDescending(o => o.Value.IsWrench)
                .ThenByDescending(o => o.Value.IsDouble && o.Value.IsHit)
                .ThenByDescending(o => o.Value.IsHit)
                .ThenByDescending(o => BotService.ReRollPriority(BotStep.Attacking, o.Value.Color))
                .ThenByDescending(o => !o.Value.IsDouble)
                .ThenBy(o => o.Index)
                .ToArray();
        }
        else
        {
            return value
                .OrderByDescending(o => o.Value.IsDouble && o.Value.IsHit)
                .ThenByDescending(o => o.Value.IsHit)
                .ThenByDescending(o => BotService.ReRollPriority(BotStep.Attacking, o.Value.Color))
                .ThenByDescending(o => !o.Value.IsDouble)
                .ThenBy(o => o.Index)
                .ToArray();
        }
    }

    /// <summary>
    /// Uses the same ranking scheme, but puts skid-shield results first and uses the defending
    /// re-roll priority.
    /// </summary>
    private IndexedValue<DiceResult>[] ToDefendingResultOrder(IEnumerable<IndexedValue<DiceResult>> value)
    {
        return value
            .OrderByDescending(o => o.Value.IsDouble && o.Value.IsSkidShield)
            .ThenByDescending(o => o.Value.IsSkidShield)
            .ThenByDescending(o => BotService.ReRollPriority(BotStep.Defending, o.Value.Color))
            .ThenByDescending(o => !o.Value.IsDouble)
            .ThenBy(o => o.Index)
            .ToArray();
    }

    /// <summary>
    /// The position in this list is the edge index, so index 0 maps to Right, 1 to Front, 2 to Left
    /// and 3 to Back.
    /// </summary>
    private static IReadOnlyList<Sides> CollisionCarSidesByEdgeIndex { get; } = new Sides[] { Sides.Right, Sides.Front, Sides.Left, Sides.Back };

    /// <summary>
    /// Yields two corner points for each side flag that is set, in body-local coordinates. In these
    /// coordinates x runs along the length with the front at +Length/2, and y runs across the width
    /// with the left at +Width/2. Flags are checked in the order Front, Left, Back, Right, so a
    /// combined value yields consecutive point pairs, and corners shared by two sides appear twice.
    /// For example, Front alone gives (L/2, W/2) and then (L/2, -W/2).
    /// </summary>
    internal static IEnumerable<Vector2> RelativeEdge(Sides sides)
    {
        if (sides.HasFlag(Sides.Front))
        {
            yield return new Vector2(+Car.Length / 2, +Car.Width / 2);
            yield return new Vector2(+Car.Length / 2, -Car.Width / 2);
        }
        if (sides.HasFlag(Sides.Left))
        {
            yield return new Vector2(-Car.Length / 2, +Car.Width / 2);
            yield return new Vector2(Car.Length / 2, +Car.Width / 2);
        }
        if (sides.HasFlag(Sides.Back))
        {
            yield return new Vector2(-Car.Length / 2, +Car.Width / 2);
            yield return new Vector2(-Car.Length / 2, -Car.Width / 2);
        }
        if (sides.HasFlag(Sides.Right))
        {
            yield return new Vector2(-Car.Length / 2, -Car.Width / 2);
            yield return new Vector2(+Car.Length / 2, -Car.Width / 2);
        }
    }

    #region Debug

    /// <summary>
    /// Prints every other car body, ordered by distance from the source and then by relative angle.
    /// Bodies whose user data is not an Actor&lt;Car&gt; are filtered out.
    /// </summary>
    private void DebugTargets(Actor<Car> source)
    {
        var sourceBody = source.Body;
        var sourcePosition = sourceBody.GetPosition();
        var sourceHeading = MathUtility.NormalizeRadians(sourceBody.GetAngle());

        foreach (var target in
            from o in
                from body in Box2DUtility.Bodies(World)
                select body.UserData as Actor<Car>
            where
                o is not null && o != source
            let actorPosition = o.Body.GetPosition()
            let actorHeading = MathUtility.NormalizeRadians(o.Body.GetAngle())
            let distanceToBody = actorPosition.Distance(sourcePosition)
            let relativeAngleToBody = sourceBody.RelativeAngle(actorPosition)
            orderby distanceToBody, relativeAngleToBody
            select new
            {
                Actor = o,
                Position = actorPosition,
                Heading = actorHeading,
                DistanceToBody = distanceToBody,
                RelativeAngleToBody = relativeAngleToBody
            })
        {
            Console.WriteLine($"- {target.Actor.Object} {Box2DUtility.ToXY(target.Position)} {Box2DUtility.ToDeg(MathUtility.FromRadians(target.Heading))}, distance {target.DistanceToBody:0.0}, relative {target.RelativeAngleToBody} {Box2DUtility.ToDeg(MathUtility.FromRadians(target.RelativeAngleToBody))}");
        }
    }

    /// <summary>
    /// Prints the number of contacts, then, for each car body that appears in the contact map, its
    /// position and angle together with every pair of touching fixtures.
    /// </summary>
    private void DebugWorldState()
    {
        var contacts = Box2DUtility.Contacts(World).ToArray();

        if (contacts.Length > 0) Console.WriteLine($"{contacts.Length} contacts ...");

        var bodyFixtureMap = Box2DUtility.ToBodyFixtureMap(contacts);

        foreach (var body in Box2DUtility.Bodies(World))
        {
            var data = body.UserData;
            var position = body.GetPosition();
            var angle = MathUtility.NormalizeRadians(body.GetAngle());

            switch (data)
            {
                case Actor<Car> actor:
                    {
                        // A car with no current contacts is absent from the map, so nothing is
                        // printed for it.
                        if (bodyFixtureMap.GetValueOrDefault(actor.Body) is IReadOnlyDictionary<Fixture, IReadOnlyList<Fixture>> fixtures)
                        {
                            Console.WriteLine($"  {actor}: {position.ToXY()} {MathUtility.FromRadians(angle).ToDeg()}");

                            foreach (var fixture in fixtures)
                            {
                                foreach (var otherFixture in fixture.Value)
                                {
                                    Console.WriteLine($"    x {fixture.Key.UserData}: {otherFixture.Body.UserData} - {otherFixture.UserData}");
                                }
                            }
                        }

                        break;
                    }
            }
        }
    }

    #endregion

    /// <summary>
    /// The backticks make the seed show as inline code in the markdown log.
    /// </summary>
    private string SeedLink() => "`" + Log.Seed + "`";

    private string TableSizeItem()
    {
        // When the table has no named configuration, the raw size is shown after "Custom".
        return "- " + (Game.Table.Configuration?.ToDisplayValue() ?? $"Custom {Game.Table.Size}");
    }

    private Target[] TargetArray(Actor<Car> o) => Targets(o).ToArray();
    private (Car, Records) CarRecordsValueTuple(Actor<Car> o) => (o.Object, Game.Records.GetOrAdd(o.Object));
    /// <summary>
    /// Applies each ColumnData function to the row and joins the results with commas.
    /// </summary>
    private string ColumnString(IndexedValue<(Car Car, Records)> o) => Utility.Join(from oo in ColumnData select oo(o), ",");

    /// <summary>
    /// A null array means there is no restriction. Range1 is checked before Range2, so an array
    /// holding both uses the tighter limit of 1. For example, a distance of 1.5 passes with Range2
    /// alone but fails when Range1 is present. Any other restriction is ignored and returns true.
    /// </summary>
    internal static bool IsRestrictionSatisfied(Restriction[] restrictions, float dist)
    {
        if (restrictions is null)
        {
            return true;
        }
        if (restrictions.Contains(Restriction.Range1))
        {
            return dist <= 1;
        }
        if (restrictions.Contains(Restriction.Range2))
        {
            return dist <= 2;
        }
        return true;
    }

    /// <summary>
    /// Carries one car-to-car contact: both fixtures, the contact normal and point, which sensor
    /// corner was involved, and a description of the contact from each side.
    /// </summary>
    private class Collision
    {
        public Fixture FixtureA { get; init; }
        public Fixture FixtureB { get; init; }
        public Vector2 Normal { get; init; }
        public Vector2 Point { get; init; }
        public Corners Corner { get; init; }
        public string A { get; init; }
        public string B { get; init; }
        public ContactDescription ContactA { get; init; }
        public ContactDescription ContactB { get; init; }
        public Actor<Car> Actor1 { get; init; }
        public Actor<Car> Actor2 { get; init; }

        /// <summary>
        /// Which sensor of a car touched the other car's skin.
        /// </summary>
        public enum Corners { None, Front, Back, Left, Right }
    }

    /// <summary>
    /// One side of a contact: whose fixture it is and what it touched.
    /// </summary>
    private record ContactDescription(object Body, object Fixture, object OtherBody, object OtherFixture)
    {
        /// <summary>
        /// Reads only user data, so calling this with the arguments swapped gives the view from the
        /// other side of the same contact.
        /// </summary>
        public static ContactDescription Describe(Fixture self, Fixture other) => new(self.Body.UserData, self.UserData, other.Body.UserData, other.UserData);
    }

    /// <summary>
    /// The collision rules a card brings: the damage it deals the other car when this car collides on the given side.
    /// </summary>
    private record CollisionRules(AttackResult OtherDamage);

    /// <summary>
    /// Takes the damage that the rules give for a collision on the given side.
    /// </summary>
    private CollisionRules ResolveCollisionRules(Actor<Car> source, Sides side, RuleResult rules) => new(rules.CollisionOnSide(side));
}
