/*
 * Resolves the physical and dice effects of a car's maneuver. PerformWallReposition turns a car
 * against a wall in small Box2D steps and returns whether it hit another wall. RollForManeuver
 * rolls the maneuver dice, spends card re-rolls and ace tokens, and returns a RollResult that
 * ApplyManeuverRoll turns into tire damage, lost control tokens, spin-outs and flips. AdjustSpeed
 * applies the hard acceleration and hard braking penalties before it changes speed. All four read
 * and change the same Dashboard counters (speed, control, ace tokens, tires, power plant), add to
 * the current round's eliminations and write indented log lines.
 */
using System.Numerics;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Dynamics;
using Box2DSharp.Dynamics.Contacts;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;
using World = Box2DSharp.Dynamics.World;

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    /// <summary>
    /// Rotates the car as much as possible toward a target angle,
    /// without passing another wall along the way.
    /// </summary>
    private bool PerformWallReposition(Actor<Car> actor, float angle, Fixture avoid)
    {
        // Set only when the car touches a wall it must not touch; it is the return value and it
        // stops the exact pose snaps from being applied.
        var touched = false;
        var angleDegree = 0f;
        var collisions = default(HashSet<KeyValuePair<Fixture, Fixture>>);
        // Contacts raised during World.Step pass through this callback, which keeps only solid
        // contacts between the actor's body and the avoided fixture; the set is created on the
        // first match and stays null if none occurs.
        Action<Contact> collectAvoidedContacts = o =>
        {
            if (o.IsSolid() && o.IncludesAnyOf(actor.Body) && o.IncludesAnyOf(avoid))
                (collisions ?? (collisions = new())).Add(o.Get<Fixture>());
        };
        ContactListener.ContactCallback = collectAvoidedContacts;

        Box2DUtility.FreezeBodies(World);

        var data = default(MassData);
        // The car gets MovementMass and no damping for the rotation, so the velocities set on each
        // increment are not decayed by the step; its mass goes back to 0 after the loop.
        actor.Body.GetMassData(out data);
        data.Mass = MovementMass;
        actor.Body.SetMassData(ref data);
        actor.Body.LinearDamping = 0;
        actor.Body.AngularDamping = 0;

        // angle arrives in radians, and all per-increment arithmetic below is done in degrees.
        angleDegree = angle.FromRadians();
        Log.Line(() => $"- Rotating ![{angleDegree:0}] relative to ![ID:{actor.Object.Player.Number}] position.");
        using (Log.Indent)
        {
            // The total angle is divided over the increments, so the per-step rotations sum to
            // angleDegree.
            var rotationPerIncrement = angleDegree / MovementIncrements;
            // Fore assumes the car is at Angle=0.
            var fore = new Vector2(
                actor.Object.Size.Height / 2,
                -actor.Object.Size.Width / (angleDegree >= 0 ? 2 : -2)
            );
            var startPosition = actor.Body.GetPosition();
            var startAngle = actor.Body.GetAngle().NormalizeRadians();
            var adjustedPosition = startPosition;
            // Each step moves the position by the change in the rotated fore vector, so position
            // minus rotated fore stays constant and the car pivots about that world point. The
            // sign of fore's Y picks the corner from the direction of turn.
            var startLocalCenter = fore.Rotate(startAngle);
            // The % 360 keeps the target angle within (-360, 360) degrees before it is converted
            // back to radians.
            var stopLocalCenter = fore.Rotate(((startAngle.FromRadians() + angleDegree) % 360f).ToRadians());

            foreach (var iNumerator in Enumerable.Range(0, MovementIncrements))
            {
                // Freeze all bodies that can be moved.
                foreach (var body in
                         Box2DUtility
                             .NonStaticBodies(World)
                             .Where(body => body.IsSleepingAllowed &&
                                            body.IsAwake &&
                                            (body.BodyType == BodyType.DynamicBody ||
                                             body.BodyType == BodyType.KinematicBody)))
                {
                    // Clears the leftover momentum of every awake movable body, so the previous
                    // step's motion does not carry into this one.
                    body.SetLinearVelocity(Vector2.Zero);
                    body.SetAngularVelocity(0);
                }

                // Setup for next step.
                var rotationAngle = actor.Body.GetAngle().NormalizeRadians();
                // Degrees modulo 360, the same way the stop angle is computed above.
                var newRotationAngle = (rotationAngle.FromRadians() + rotationPerIncrement) % 360f;

                var currentLocalCenter = fore.Rotate(rotationAngle);
                var newLocalCenter = fore.Rotate(newRotationAngle.ToRadians());

                // Adds up the per-step displacements. The exact pose snaps at the draw increments
                // use this total.
                adjustedPosition = adjustedPosition + newLocalCenter - currentLocalCenter;

                // Set driving velocity to match the moved local center position.
                var force = newLocalCenter - currentLocalCenter;
                // The linear velocity is this step's displacement scaled by MovementMass.
                actor.Body.SetLinearVelocity(force * MovementMass);
                actor.Body.SetAngularVelocity(angle);

                // One physics step with 8 velocity and 8 position iterations, which produces the
                // contacts that are checked next.
                World.Step(MovementStep, 8, 8);

                StabilizeBodies();

                // A wall counts as touched if it is any wall other than avoid, or if it is avoid
                // but the contact point is more than 0.1 units from the start position. Touching
                // the avoided wall at the starting spot is tolerated.
                var anyTouched =
                    actor.Body.Contacts().Where(o => o.Fixture.UserData is Wall).Any(o =>
                        ReferenceEquals(o.Fixture, avoid) == false ||
                        o.Point.Distance(startPosition) > 0.1f);
                if (anyTouched ||
                    actor.Body.GetAngle().NormalizeRadians() != (startAngle + rotationPerIncrement * (iNumerator + 1)).NormalizeRadians())
                {
                    // Only an actual wall touch triggers the stuck penalty below.
                    if (anyTouched)
                    {
                        touched = true;
                        Log.Line("- **STUCK!** Touched another wall while repositioning.");
                        // GetOrAdd creates the actor's record if it has none, so the increment
                        // always has a target.
                        Game.Records.GetOrAdd(actor.Object)!.Stuck++;
                        using (Log.Indent)
                        {
                            Log.Line("- Adjusted speed to 0.");
                            actor.Object.Dashboard.Speed = SpeedLevel.Zero;
                            // A control token is paid only when one is available. With zero
                            // tokens, nothing is deducted.
                            if (actor.Object.Dashboard.ControlTokenCount > 0)
                            {
                                actor.Object.Dashboard.ControlTokenCount--;
                                Log.Line(() =>
                                    $"- Paid ![1] required to maintain control. -- ![{actor.Object.Dashboard.ControlTokenCount}] remain.");
                            }

                            Log.Line("- Moved car back 2 car lengths.");
                            var performed = new MovementResponse()
                            {
                                Direction = Direction.None,
                                Maneuver = Maneuver.Slight,
                            };
                            // Speed is set to R only for the two Slight, direction-less
                            // PerformMovement calls, which the log describes as moving back two
                            // car lengths. It is then reset to zero.
                            actor.Object.Dashboard.Speed = SpeedLevel.R;
                            PerformMovement(actor, performed, false);
                            PerformMovement(actor, performed, false);
                            actor.Object.Dashboard.Speed = SpeedLevel.Zero;
                            Log.Line("- Remaining movement points lost.");
                            // Leaves the increment loop, so none of the remaining rotation steps
                            // or snaps run.
                            break;
                        }
                    }
                }

                // With 10 increments and a draw increment of 5, the car is redrawn after steps 5
                // and 10.
                if ((iNumerator + 1) % MovementDrawIncrement == 0)
                {
                    if (touched == false)
                    {
                        StabilizeBodies();
                        // The angle is rebuilt from the start angle plus an exact multiple of the
                        // step, not from the body's current angle, so rounding from earlier steps
                        // does not build up.
                        actor.Body.SetTransform(adjustedPosition, (startAngle + (rotationPerIncrement * (iNumerator + 1)).ToRadians()).NormalizeRadians());
                    }

                    PlayfieldDrawer.Next(MovementDraw);
                }
            }

            // On success, the final pose is the start position shifted by the total fore change,
            // at exactly start + angle.
            if (touched == false)
            {
                StabilizeBodies();
                actor.Body.SetTransform(startPosition + (stopLocalCenter - startLocalCenter),
                    (startAngle + angleDegree.ToRadians()).NormalizeRadians());
            }

            StabilizeBodies();

            // Mass 0 with zero damping ends the movement setup made before the loop.
            data.Mass = 0;
            actor.Body.SetMassData(ref data);
            actor.Body.LinearDamping = 0;
            actor.Body.AngularDamping = 0;

            StabilizeBodies();

            // Collision removals that were deferred during the stepping are handled only now,
            // after the body has settled.
            ContactListener.ProcessPendingCollisionRemovals();
        }

        // Each stepper advances once after the whole reposition, whether or not the car got stuck.
        DrawStepper.Next(1);
        PlayfieldDrawer.Next(1);

        return touched;
    }

    private RollResult RollForManeuver(Actor<Car> actor, Maneuver maneuver, RollRequest rollRequest)
    {
        // These statistics feed only the log line: the min, max and mean of the skid and wrench
        // icons this request can produce.
        Icon<Statistics> statsBase = rollRequest.GetQuickStatistics();
        Statistics statsSkid = statsBase.SkidShield;
        Statistics statsWrench = statsBase.Wrench;
        Log.Line(() =>
            $"- Rolling {rollRequest.ToMarkdownString()} for {maneuver.ToNameValue()} maneuver ([{statsSkid.Min}, {statsSkid.Max}] ~{statsSkid.Mean:0.0##} ![$]{(statsWrench.Max > 0 ? $", [{statsWrench.Min}, {statsWrench.Max}] ~{statsWrench.Mean:0.0##} ![X]" : "")}) ...");
        using (Log.Indent)
        {
            var rollResult = Roller.Roll(rollRequest);
            // Dice are listed in maneuver result order. The re-roll choice below picks from the
            // end of this list.
            var display = ToManeuverResultOrder(rollRequest.ToIndexedResult(rollResult.DiceSet));
            DisplayRollResult(rollResult, display);

            // Re-rolls and ace payments are considered only when the roll shows at least one skid
            // or wrench.
            if (rollResult.IconCount.SkidShield > 0 || rollResult.IconCount.Wrench > 0)
            {
                // Active card states paired with their MovementDrive rules and sorted by card Id,
                // so a later First/FirstOrDefault picks the lowest Id.
                var rerollRules = actor.Object.State
                    .Active()
                    .Select(o => new
                    {
                        CardStatus = o.Value,
                        Rules = o.Value.Card.GetRules(RoundSequence.MovementDrive),
                    })
                    .OrderBy(o => o.CardStatus.Card.Id)
                    .ToArray();

                // Cards that grant re-rolls are queued most re-rolls first, with ties broken by
                // Id. Cards granting none are left out.
                var rerollQueue = rerollRules.Where(o => o.Rules.ExtraReRolls > 0)
                    .OrderByDescending(o => o.Rules.ExtraReRolls)
                    .ThenBy(o => o.CardStatus.Card.Id)
                    .ToQueue();
                // The last non-hit die in display order is the one re-rolled; IsDefault means
                // every die is a hit.
                var rerollable = display.LastOrDefault(o => o.Value.IsHit == false);
                var extraRerolls = 0;
                // A card is dequeued only while a non-hit die remains. Its re-rolls are spent one
                // at a time, each on the current last non-hit die. Re-rolls left when no non-hit
                // die remains are dropped. For example, card A grants 2 and card B grants 1: A's
                // two are used first, and B is taken only if a non-hit die is still left.
                while (rerollable.IsDefault == false)
                {
                    if (rerollQueue.Any() == false)
                        break;
                    var rerollRule = rerollQueue.Dequeue();
                    Log.Line(() =>
                        $"- {rerollRule.CardStatus.Card.NameMarkdown} ~ ![{rerollRule.Rules.ExtraReRolls}] re-roll{(rerollRule.Rules.ExtraReRolls == 1 ? "" : "s")} available.");
                    extraRerolls += rerollRule.Rules.ExtraReRolls;
                    // Used takes the card's SingleUsePerRound value, so only single-use cards are
                    // marked used by taking their re-rolls.
                    rerollRule.CardStatus.Used = rerollRule.Rules.SingleUsePerRound;

                    while (extraRerolls > 0)
                    {
                        // ToggleReRoll marks that die index, and Reroll re-rolls it; the display
                        // order is then rebuilt from the new dice.
                        var toggled = rollResult.DiceSet.ToggleReRoll(rerollable.Index);
                        Log.Line(() =>
                            $"- Re-rolling ![{rerollable.Value.Color.ToDisplayValue()}{(byte) rollResult.DiceSet[rerollable.Index].Value}] ...");
                        extraRerolls--;
                        rollResult = Roller.Reroll(rollRequest, toggled);
                        display = ToManeuverResultOrder(rollRequest.ToIndexedResult(rollResult.DiceSet));
                        DisplayRollResult(rollResult, display);
                        rerollable = display.LastOrDefault(o => o.Value.IsHit == false);
                        if (rerollable.IsDefault)
                            break;
                    }
                }

                // Each 2 ace tokens remove one wrench. This needs an active card with
                // PayTwoAceToIgnoreOneWrench. With 5 aces and 3 wrenches, 2 wrenches are removed,
                // leaving 1 ace and 1 wrench.
                if (rollResult.IconCount.Wrench >= 1 && actor.Object.Dashboard.AceTokenCount >= 2)
                {
                    if (rerollRules.Any(o => o.Rules.PayTwoAceToIgnoreOneWrench))
                    {
                        var ignored = 0;
                        while (actor.Object.Dashboard.AceTokenCount >= 2 && rollResult.IconCount.Wrench >= 1)
                        {
                            actor.Object.Dashboard.AceTokenCount -= 2;
                            // A new RollResult keeps the same dice but subtracts one wrench from
                            // the icon count.
                            rollResult = new()
                            {
                                DiceSet = rollResult.DiceSet,
                                IconCount = rollResult.IconCount + new IconCount() { Wrench = -1 },
                            };
                            ignored++;
                        }

                        Card card = rerollRules.First(o => o.Rules.PayTwoAceToIgnoreOneWrench).CardStatus.Card;
                        Log.Line(() =>
                            $"- Using {card.NameMarkdown} and {ignored * 2} ![A] to ignore {ignored} ![X].");
                    }
                }
            }

            return rollResult;
        }
    }

    private void DisplayRollResult(RollResult rollResult, IndexedValue<DiceResult>[] display)
    {
        var values = display.Select(o => o.Value.Color.ToDisplayValue());
        var sides = display.Select(o => $"{o.Value.Side.ToDisplayValue()}");
        Utility.Join(Utility.ToCellLines(Utility.ToTable(new[] { values, sides.Select(o => o.WrapBorder(Border.MinimalBox, ContentAlign.Center, "")) }), true, Border.None, ContentAlign.Center));
        // Each die is logged as its color's display value followed by its byte face value.
        var dice = display.Select(o => $"![{o.Value.Color.ToDisplayValue()}{(byte) rollResult.DiceSet[o.Index].Value}]").Join(" ");
        Log.Line(() => "- " + dice);
    }

    private void ApplyManeuverRoll(Actor<Car> actor, MovementResponse response, RollResult rollResult)
    {
        // Captured before any loss, so the bonus-token rule can tell that this roll took the last
        // control token.
        var hadControl = actor.Object.Dashboard.ControlTokenCount > 0;

        var wrenches = rollResult.IconCount.Wrench;
        if (wrenches > 0)
        {
            // ApplyDamage returns how much stayed unresolved, so wrenches − unresolved is the tire
            // damage applied. The line is logged only when some damage landed.
            var unresolved = actor.Object.ApplyDamage(Game.Rounds.Count, InternalDamageTarget.Tires, Sides.None, wrenches);
            if (unresolved < wrenches)
            {
                Log.Line(() => $"- {wrenches} ![X] caused {wrenches - unresolved} ![T] tire damage with {(byte) actor.Object.Dashboard.Tires} remaining.");
            }
        }

        var skids = rollResult.IconCount.SkidShield;
        if (skids > 0)
        {
            // Each 3 ace tokens cancel one skid, using the lowest-Id active card with
            // PayThreeAceToIgnoreOneSkid. With 7 aces and 3 skids, 2 skids are cancelled, leaving
            // 1 ace and 1 skid.
            if (actor.Object.Dashboard.AceTokenCount >= 3)
            {
                var rerollRules = actor.Object.State
                    .Active()
                    .Select(o => new
                    {
                        CardStatus = o.Value,
                        Rules = o.Value.Card.GetRules(RoundSequence.MovementDrive),
                    })
                    .OrderBy(o => o.CardStatus.Card.Id)
                    .ToArray();

                var payThreeAcePerSkid = rerollRules.FirstOrDefault(o => o.Rules.PayThreeAceToIgnoreOneSkid);
                if (payThreeAcePerSkid != null)
                {
                    var uses = 0;
                    while (skids > 0 && actor.Object.Dashboard.AceTokenCount >= 3)
                    {
                        skids--;
                        actor.Object.Dashboard.AceTokenCount -= 3;
                        uses++;
                    }

                    Log.Line(() =>
                        $"- Using {payThreeAcePerSkid.CardStatus.Card.NameMarkdown} for ![{uses}] ![SS] {(uses == 1 ? "skid result" : "skid results")}!");
                }
            }

            if (skids > 0)
            {
                // Control tokens absorb skids one for one. With 3 skids and 1 token, 1 token is
                // lost and 2 skids stay unpaid.
                var controlLoss = Math.Min(skids, actor.Object.Dashboard.ControlTokenCount);
                actor.Object.Dashboard.ControlTokenCount -= controlLoss;
                Log.Line(() =>
                    $"- {skids} ![$] caused loss of {controlLoss} ![#] with {actor.Object.Dashboard.ControlTokenCount} remaining.");

                var lostLastControl = hadControl && actor.Object.Dashboard.ControlTokenCount < 1;

                var unpaidSkids = skids - controlLoss;
                if (unpaidSkids > 0)
                {
                    // The spin maneuver value is 1 + the unpaid skids, capped at 5. For example, 2
                    // unpaid skids give value 3.
                    var spin = (Maneuver) (1 + Math.Min(4, unpaidSkids));

                    // Unpaid skids are also applied as tire damage. The tire line is logged only
                    // when some of it was applied.
                    var unpaidTireDamage = actor.Object.ApplyDamage(Game.Rounds.Count, InternalDamageTarget.Tires,
                        Sides.None, unpaidSkids);
                    if (unpaidTireDamage < unpaidSkids)
                    {
                        Log.Line(() =>
                            $"- {unpaidSkids} unresolved ![$] caused {unpaidSkids - unpaidTireDamage} ![T] tire damage with {(byte) actor.Object.Dashboard.Tires} remaining.");
                    }

                    Log.Line(() => $"- **{spin.ToNameValue()} SPIN OUT!**");
                    using (Log.Indent)
                    {
                        // More than 4 unpaid skids flip and eliminate the car, but the spin-out is
                        // still performed.
                        if (unpaidSkids > 4)
                        {
                            actor.Object.IsFlipped = true;
                            Log.Line("- **Car has FLIPPED!**");
                            Game.CurrentRound.Eliminations.Add(actor.Object);
                            Log.Line(() => $"- {actor.Object.Markdown} has been **ELIMINATED**.");
                        }

                        PerformSpinOut(actor, response, spin);
                    }
                }

                // A player with OutOfControlBonusToken gets 1 control token back only if this roll
                // took their last token and the car is still alive.
                if (actor.Object.Player.OutOfControlBonusToken)
                {
                    if (lostLastControl && actor.Object.IsAlive)
                    {
                        actor.Object.Dashboard.ControlTokenCount = 1;
                        Log.Line(() => "- **BOT** takes 1 ![#] bonus token.");
                    }
                }
            }
        }
    }

    private void AdjustSpeed(Actor<Car> actor, AdjustSpeedResponse response)
    {
        // Asking for the current speed does nothing, and no hard speed change penalty is applied.
        if (actor.Object.Dashboard.Speed != response.SpeedLevel)
        {
            switch (response.HardSpeedChange)
            {
                case HardSpeedChange.HardAccelerate:
                    Log.Line("- HARD ACCELERATION!");
                    using (Log.Indent)
                    {
                        // The first active card that ignores hard-acceleration power plant damage
                        // wins. Only if there is none, and a control token is available, is a card
                        // that lets 1 control be paid looked for. The token is deducted only when
                        // such a card exists.
                        var applied = actor.Object.State.Active()
                            .Select(o => o.Value.Card)
                            .Where(o =>
                                o.GetRules(RoundSequence.MovementAdjustSpeed)
                                    .IgnoreHardAccelerationPowerPlantDamage)
                            .FirstOrDefault();
                        if (applied is null)
                        {
                            if (actor.Object.Dashboard.ControlTokenCount > 0)
                            {
                                applied = actor.Object.State.Active()
                                    .Select(o => o.Value.Card)
                                    .Where(o =>
                                        o.GetRules(RoundSequence.MovementAdjustSpeed)
                                            .PayOneControlToIgnoreHardSpeedChangeDamage)
                                    .FirstOrDefault();
                                if (applied is not null)
                                {
                                    Log.Line(() => "- Paying 1 ![#].");
                                    actor.Object.Dashboard.ControlTokenCount--;
                                }
                            }
                        }

                        if (applied is not null)
                        {
                            Log.Line(() => $"- Power Plant damage ignored for {applied.NameMarkdown}.");
                        }
                        else
                        {
                            // If the power plant damage leaves the car dead, it is eliminated and
                            // the method returns before the speed is changed.
                            actor.Object.Dashboard.PowerPlant--;
                            Log.Line(() =>
                                $"- Power Plant is now at {actor.Object.Dashboard.PowerPlant:D}.");
                            if (actor.Object.IsAlive == false)
                            {
                                Game.CurrentRound.Eliminations.Add(actor.Object);
                                Log.Line(() => $"- {actor.Object.Markdown} has been **ELIMINATED**.");
                                return;
                            }
                        }
                    }


                    break;
                case HardSpeedChange.HardBrake:
                    Log.Line("- HARD BRAKING!");
                    using (Log.Indent)
                    {
                        // The same order as hard acceleration: a card that ignores the damage
                        // first, then paying 1 control through a card that allows it.
                        var applied = actor.Object.State.Active()
                            .Select(o => o.Value.Card)
                            .Where(o =>
                                o.GetRules(RoundSequence.MovementAdjustSpeed)
                                    .IgnoreHardBrakingTireDamage)
                            .FirstOrDefault();
                        if (applied is null)
                        {
                            if (actor.Object.Dashboard.ControlTokenCount > 0)
                            {
                                applied = actor.Object.State.Active().Select(o => o.Value.Card)
                                    .Where(o =>
                                        o.GetRules(RoundSequence.MovementAdjustSpeed)
                                            .PayOneControlToIgnoreHardSpeedChangeDamage)
                                    .FirstOrDefault();
                                if (applied is not null)
                                {
                                    Log.Line(() => "- Paying 1 ![#].");
                                    actor.Object.Dashboard.ControlTokenCount--;
                                }
                            }
                        }

                        if (applied is not null)
                        {
                            Log.Line(() => $"- Tire damage ignored for {applied.NameMarkdown}.");
                        }
                        else
                        {
                            // Hard braking costs 1 tire damage. No elimination check follows here.
                            actor.Object.ApplyDamage(Game.Rounds.Count, InternalDamageTarget.Tires, Sides.None, 1);
                            Log.Line(() =>
                                $"- Tires are now at {actor.Object.Dashboard.Tires:D}.");
                        }
                    }


                    break;
            }

            // Any other HardSpeedChange value skips both penalties and only changes the speed.
            Log.Line(() => $"- Changing speed to {response.SpeedLevel.ToNameValue()}.");
            actor.Object.Dashboard.Speed = response.SpeedLevel;
        }
    }
}
