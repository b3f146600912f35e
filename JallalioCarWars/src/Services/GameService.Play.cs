/*
 * Runs one complete simulated game and returns its statistics. It first writes a Markdown report
 * header with the seed, the table size, the players and any bot rule changes. It then plays up to
 * MaxRoundCount rounds, and each round walks every SequenceOfPlay value in turn. For each living
 * actor in RoundOrder it repeatedly builds a SequenceRequest, gets the player's response and
 * applies it for that phase until the phase is finished. Per-car counters collected in
 * Game.Records feed the end-of-game report, the Monte Carlo CSV rows and the returned
 * GameStatistics. Drawings are saved under a shared lock before anything is appended to the CSV.
 */
using Box2DSharp.Collision.Collider;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;
using Box2DSharp.Dynamics.Contacts;
using Jallalio.CarWars.Cards;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    /// <summary>
    /// Plays the game from its current setup to the end, which is either game over or MaxRoundCount
    /// rounds. It logs as it goes and returns the totals, with Records being the same dictionary
    /// that was filled during play.
    /// </summary>
    public GameStatistics Play()
    {
        // Runs once, before the report and before any round, so every position read later by
        // targeting, movement or ray casts comes after it.
        StabilizeBodies();

        Log.Heading(0, "Car Wars Simulation");
        Log.Line(() => $"**Car Wars** version {typeof(GameService).Assembly.GetName().Version}, the Open Source Car Wars game engine and simulator.");
        // Logged in UTC, so the stamp does not depend on the machine's time zone.
        Log.Time(DateTime.UtcNow);

        Log.Heading(1, "Setup");
        Log.Heading(2, "Seed");
        // In Monte Carlo mode the same seed is also written to the console beside each sim number.
        Log.Line(() => $"{Log.Seed}");

        // The reference-style image placeholder is only resolved by the matching link definition
        // written after the drawings are saved. Both sides depend on IsOutputGif, so each appears
        // only when the other does.
        if (IsOutputGif)
            Log.Table(new[] { "![:Gameplay:]" });

        Log.Heading(2, "Table");
        Log.Line(
            () =>
                $"A {Game.Table.Size.Width} by {Game.Table.Size.Height} inch playfield."
        );

        Log.Heading(2, "Players");
        // Sorting by player number keeps the list in seat order no matter how the table stores its
        // cars.
        foreach (var actor in Game.Table.Cars.OrderBy(x => x.Object.Player.Number))
        {
            Log.Line(
                () =>
                    $"- **{actor.Object.Markdown} ({actor.Object.Build.Label})** driven by **{actor.Object.Player.Name}** using **{actor.Object.Build.ToToken()}**"
            );

            // Only bot players whose rules differ from Standard get a modification list. Human
            // players and standard bots print just their own line.
            if (
                actor.Object.Player is BotPlayer { BotRules: not BotRules.Standard } botPlayer
            )
            {
                Log.Line("  - Standard Rule Modifications");

                // The first five checks report a behavior as disabled when its flag is missing
                // from BotRules. The last two report an option as enabled when its flag is
                // present. A bot can therefore list several lines at once.
                if (!botPlayer.BotRules.HasFlag(BotRules.BonusToken))
                {
                    Log.Line("    - _Bonus tokens when attributes are rolled disabled._");
                }
                if (!botPlayer.BotRules.HasFlag(BotRules.Desperate))
                {
                    Log.Line("    - _Desperate behavior disabled._");
                }
                if (!botPlayer.BotRules.HasFlag(BotRules.Aggressive))
                {
                    Log.Line("    - _Aggressive behavior disabled._");
                }
                if (!botPlayer.BotRules.HasFlag(BotRules.Balanced))
                {
                    Log.Line("    - _Balanced behavior disabled._");
                }
                if (!botPlayer.BotRules.HasFlag(BotRules.Defensive))
                {
                    Log.Line("    - _Defensive behavior disabled._");
                }
                if (botPlayer.BotRules.HasFlag(BotRules.CharlesDeMar))
                {
                    Log.Line("    - _Charles de Mar weapon selection enabled._");
                }
                if (botPlayer.BotRules.HasFlag(BotRules.GoodDog))
                {
                    Log.Line("    - _Good Dog defense enabled._");
                }
            }
        }

        // Each pass is one round. The loop ends early once IsGameOver is set, so Rounds.Count can
        // be lower than MaxRoundCount.
        for (var roundIndex = 0; roundIndex < MaxRoundCount; roundIndex++)
        {
            if (IsGameOver)
                break;

            // The first round uses the Game.CurrentRound already in place. Later rounds rotate the
            // starting player by the number of finished rounds; for example, with 3 cars and 4
            // rounds recorded, the new round starts with index 4 % 3 = 1.
            if (roundIndex > 0)
            {
                Game.CurrentRound = new Jallalio.CarWars.Simulation.Round
                {
                    StartingPlayerIndex = Game.Rounds.Count % Game.Table.Cars.Count
                };
            }

            Log.Break();
            Log.Heading(1, $"Round {roundIndex + 1}");

            // The build status is shown at the top of every round, and once more in the end
            // report.
            LogPlayerCarBuildStatus();

            // Enum.GetValues returns the values sorted by their numeric value, so the phases run
            // in that order every round.
            foreach (var sequenceOfPlay in Enum.GetValues<SequenceOfPlay>())
            {
                if (IsGameOver)
                    break;

                Log.Heading(2, $"{sequenceOfPlay.ToNameValue().EscapeMarkdown()} (Round {roundIndex + 1})");
                LogPlayerDashboardStatus();

                // Both drawers advance one frame per phase, whether or not any actor acts in it.
                DrawStepper.Next();
                PlayfieldDrawer.Next();

                // Targets are computed once per phase, for actors alive at its start. Movement or
                // deaths earlier in the same phase do not change another actor's list until the
                // next phase.
                var targetMap = Game.RoundOrder
                    .Where(x => x.Object.IsAlive)
                    .ToDictionary(
                        x => x,
                        x => TargetArray(x)
                    );

                // Increment records for directly targetable sides
                if (sequenceOfPlay == SequenceOfPlay.Combat)
                {
                    // FromSides holds the looker's own arcs, so these counts go on the actor's own
                    // sides. For example, a target reachable from Front and Left adds one to each
                    // of those two side records.
                    foreach (var (actor, targets) in targetMap)
                    {
                        foreach (var target in targets)
                        {
                            foreach (var side in Car.BasicSides)
                            {
                                if (target.FromSides.HasFlag(side))
                                    ++Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(side).Targetable;
                            }
                        }
                    }
                }

                // Simulate each instance of sequence until each player passes.
                foreach (var actor in Game.RoundOrder.Where(x => x.Object.IsAlive))
                {
                    if (IsGameOver)
                        break;

                    Log.Line(() => $"**{actor.Object.Player.Name}**");
                    // Every pass sets broke to true. Only the Movement phase can set it back to
                    // false to ask for another pass, so all other phases run once per actor, and
                    // movementCount counts the movement passes.
                    var broke = false;
                    for (var movementCount = 0; !broke; movementCount++)
                    {
                        broke = true;
                        // These breaks leave the pass loop. The breaks inside the switch below
                        // only leave the switch, and the loop then ends because broke is already
                        // true.
                        if (!actor.Object.IsAlive || IsGameOver)
                            break;

                        // An actor whose start-of-phase target list is empty skips the whole
                        // phase, whatever the phase is, including the token grant in TakeControl
                        // and the token reset at the end of the round.
                        var targets = targetMap[actor];
                        if (!targets.Any())
                            break;

                        // MovementCount tells the player which pass of its movement is being asked
                        // for. It is 0 on the first pass of every phase.
                        var request = new SequenceRequest
                        {
                            Sequence = sequenceOfPlay,
                            MovementCount = movementCount,
                            Actor = actor,
                            Game = Game,
                            Targets = targets
                        };

                        // The player is asked in every phase, but only ManageFires and Movement
                        // read fields from the response.
                        var response = actor.Object.Player.Process(request);

                        switch (sequenceOfPlay)
                        {
                            case SequenceOfPlay.TakeControl:
                                // The count is set to ControlRegainCount rather than added to it.
                                // The card grants below then add on top of that base.
                                actor.Object.Dashboard.ControlTokenCount = actor.Object.Dashboard.ControlRegainCount;
                                if (actor.Object.Dashboard.ControlTokenCount > 0)
                                    Log.Line(() => $"- Gain {actor.Object.Dashboard.ControlTokenCount} control token(s).");

                                // The active cards' TakeControl rules are gathered into an array
                                // ordered by card Id, so rolls and log lines come in a fixed
                                // order. An array is used so that rolled entries can be replaced
                                // in place.
                                var cardStatuses = actor
                                    .Object.State.Active()
                                    .Select(x => (CardStatus: x.Value, Rules: x.Value.Card.GetRules(RoundSequence.TakeControl, actor)))
                                    .OrderBy(x => x.CardStatus.Card.Id)
                                    .ToArray();

                                foreach (
                                    var r in cardStatuses
                                        .Indexed()
                                        .Where(x => x.Value.Rules.RollForResult != RollRequest.None)
                                )
                                {
                                    Log.Line(
                                        () =>
                                            $"- {r.Value.CardStatus.Card.Name} _(Suit {r.Value.CardStatus.Card.Id})_ requires a roll."
                                    );
                                    // The roll is shown indented under its card, and its processed
                                    // outcome then replaces that card's rules. The token grants
                                    // below therefore read the rolled values.
                                    var rollResult = Roller.Roll(r.Value.Rules.RollForResult);
                                    using (Log.Indent)
                                        DisplayRollResult(
                                            rollResult,
                                            r.Value.Rules.RollForResult.ToIndexedResult(rollResult.DiceSet).ToArray()
                                        );

                                    cardStatuses[r.Index] = (
                                        r.Value.CardStatus,
                                        r.Value.Rules.ProcessResult(rollResult)
                                    );
                                }

                                // Entries with a null count pass this filter but add nothing,
                                // because each grant below needs a value above zero.
                                foreach (
                                    var r in cardStatuses.Where(x =>
                                        x.Rules.ControlTokens is > 0 or null || x.Rules.AceTokens is > 0 or null
                                    )
                                )
                                {
                                    if (r.Rules.ControlTokens is > 0)
                                    {
                                        Log.Line(
                                            () =>
                                                $"- Gain {r.Rules.ControlTokens} control token(s) from {r.CardStatus.Card.Name} _(Suit {r.CardStatus.Card.Id})_."
                                        );
                                        actor.Object.Dashboard.ControlTokenCount += r.Rules.ControlTokens.Value;
                                    }
                                    if (r.Rules.AceTokens is > 0)
                                    {
                                        Log.Line(
                                            () =>
                                                $"- Gain {r.Rules.AceTokens} ace token(s) from {r.CardStatus.Card.Name} _(Suit {r.CardStatus.Card.Id})_."
                                        );
                                        actor.Object.Dashboard.AceTokenCount += r.Rules.AceTokens.Value;
                                    }
                                }

                                break;

                            /*
                             * We don't have to really do anything here, as the response will
                             * contain the manageFiresRollResult if none was re-rolled.
                             */
                            case SequenceOfPlay.ManageFires:
                                ManageFireIfExists(actor, response.ManageFires);
                                break;

                            case SequenceOfPlay.Movement:
                                // Work that happens once per movement turn runs only on the first
                                // pass. The speed tally is taken after any speed adjustment, so it
                                // records the speed actually driven. A speed outside R through
                                // Five throws.
                                if (movementCount == 0)
                                {
                                    ++Game.Records.GetOrAdd(actor.Object).MovementTurns;

                                    if (response.AdjustSpeed is not null)
                                        AdjustSpeed(actor, response.AdjustSpeed);

                                    switch (actor.Object.Dashboard.Speed)
                                    {
                                        case SpeedLevel.R:
                                            ++Game.Records.GetOrAdd(actor.Object).SpeedR;
                                            break;
                                        case SpeedLevel.Zero:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed0;
                                            break;
                                        case SpeedLevel.One:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed1;
                                            break;
                                        case SpeedLevel.Two:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed2;
                                            break;
                                        case SpeedLevel.Three:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed3;
                                            break;
                                        case SpeedLevel.Four:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed4;
                                            break;
                                        case SpeedLevel.Five:
                                            ++Game.Records.GetOrAdd(actor.Object).Speed5;
                                            break;
                                        default:
                                            throw new NotImplementedException();
                                    }
                                }

                                // These breaks leave the switch with broke still true, so the
                                // actor's movement ends for this phase.
                                if (!actor.Object.IsAlive || IsGameOver)
                                    break;

                                // At speed Zero the car only reports where it stands, and no
                                // movement is applied even if the response contains one.
                                if (actor.Object.Dashboard.Speed == SpeedLevel.Zero)
                                {
                                    var p = actor.Body.GetPosition();
                                    var a = MathUtility.NormalizeRadians(actor.Body.GetAngle());
                                    Log.Line(() => $"  - {actor.Object.Markdown} stays at {p.ToXY()} and {MathUtility.FromRadians(a).ToDeg()}.");
                                    break;
                                }

                                // A null Movement ends this actor's movement without counting a
                                // move.
                                if (response.Movement is null)
                                    break;

                                ++Game.Records.GetOrAdd(actor.Object).Movements;

                                var position = actor.Body.GetPosition();
                                var angle = MathUtility.NormalizeRadians(actor.Body.GetAngle());

                                // The wall check runs only for speeds greater than Zero in the
                                // enum's order. It looks at walls the body is already pushing
                                // against, and does nothing else when there are none.
                                if (actor.Object.Dashboard.Speed > SpeedLevel.Zero)
                                {
                                    if (Log.Verbose)
                                    {
                                        var touching = ContactListener.Touches(actor.Body).Select(x => x.UserData?.ToString()).ToArray();
                                        if (touching.Any())
                                            Log.Debug($"- *Touching* {Utility.Join(touching, ", ")}.");
                                    }

                                    var pushingWalls = actor.Body.Pushing().Where(x => x.UserData is Wall).ToArray();

                                    if (pushingWalls.Any())
                                    {
                                        Log.Line(
                                            () =>
                                                $"- About to execute a movement, but touching {pushingWalls.Length} wall(s)."
                                        );

                                        // The vector is a unit heading. The car's Height lies
                                        // along the heading and its Width across it. For example,
                                        // a car of Height 4 and Width 2 at (10,10) with angle 0
                                        // has frontLeft (12,11) and frontRight (12,9), and its
                                        // rays run MaxDistance along +x from those corners.
                                        var vector = MathUtility.ToNormalVectorFromRadians(angle);

                                        var from = position + vector / 2f;

                                        var frontLeft = position + Box2DUtility.Rotate(new Vector2(actor.Object.Size.Height / 2f, actor.Object.Size.Width / 2f), angle);
                                        var frontRight = position + Box2DUtility.Rotate(new Vector2(actor.Object.Size.Height / 2f, actor.Object.Size.Width / -2f), angle);

                                        var to = from + vector * MaxDistance;
    
                                        var frontLeftTo = frontLeft + vector * MaxDistance;
                                        var frontRightTo = frontRight + vector * MaxDistance;

                                        // Two rays are cast from the front corners, and only wall
                                        // fixtures are kept. Merging and sorting them by distance
                                        // from a point half a unit ahead of the center puts the
                                        // nearest wall hit first.
                                        var testResults = World.CastRay(frontLeft, frontLeftTo, x => x.UserData is Wall)
                                            .Concat(World.CastRay(frontRight, frontRightTo, x => x.UserData is Wall)).OrderBy(x => Box2DUtility.Distance(from, x.Point)).ToArray();

                                        // The logged segment from→to is only used for the debug
                                        // line. The rays actually cast start at the two corners.
                                        if (Log.Verbose)
                                            Log.Debug($"- Ray cast {from.ToXY()} → {to.ToXY()} {MathUtility.FromRadians(Box2DUtility.Angle(Box2DUtility.Normalize(to - from))).ToDeg()} hits {testResults.Length}.");

                                        if (testResults.Length > 0)
                                        {
                                            if (Log.Verbose)
                                            {
                                                using (Log.Indent)
                                                {
                                                    foreach (var result in testResults)
                                                        Log.Debug($"- Hit {result.Fixture.UserData} dist {Box2DUtility.Distance(from, result.Point)} normal {MathUtility.FromRadians(Box2DUtility.OptimizeAngleRadians(MathUtility.NormalizeRadians(Box2DUtility.Angle(result.Normal)))).ToDeg()} and point {result.Point.ToXY()} with vector angle delta {MathUtility.FromRadians(Box2DUtility.VectorAngle(vector, result.Normal)).ToDeg()}.");
                                                }
                                            }

                                            // When nothing is hit, FirstOrDefault yields a default
                                            // result whose Fixture is null, which the next check
                                            // relies on.
                                            var wallHit = testResults.FirstOrDefault(x => x.Fixture.UserData is Wall);

                                            if (wallHit.Fixture is not null)
                                            {
                                                Log.Line(() => $"- Hit {wallHit.Fixture.UserData} with vector angle delta {MathUtility.FromRadians(Box2DUtility.VectorAngle(vector, wallHit.Normal)).ToDeg()}.");

                                                using (Log.Indent)
                                                {
                                                    Log.Line(() => $"- Have control tokens {actor.Object.Dashboard.ControlTokenCount}.");

                                                    // A token is spent only if RemoveControlToken
                                                    // reports success. The log line shows the count left
                                                    // afterwards.
                                                    if (actor.Object.Dashboard.RemoveControlToken())
                                                        Log.Line(() => $"- Use control token {actor.Object.Dashboard.ControlTokenCount}.");

                                                    // The sign of the angle between the heading and the
                                                    // wall normal picks a quarter turn. For example, 0.3
                                                    // rad gives +π/2 and −0.3 rad gives −π/2, and that
                                                    // angle is passed to the reposition.
                                                    var normalAngle = Box2DUtility.OptimizeAngleRadians(Box2DUtility.VectorAngle(vector, wallHit.Normal));

                                                    var moveAngle = ((normalAngle > 0 ? MathF.PI : -MathF.PI) / 2f);

                                                    // Movement continues only if the reposition returns
                                                    // false and this move's number is still below the
                                                    // speed's count. For example, with 3 moves for the
                                                    // speed and Number 1, a false reposition leaves
                                                    // broke false, so the player is asked again.
                                                    broke =
                                                        PerformWallReposition(actor, moveAngle, wallHit.Fixture)
                                                        || !(response.Movement.Number < actor.Object.Dashboard.NumberOfMovementForSpeed);
                                                    
                                                    // Leaves the switch, so the regular movement below
                                                    // is not performed on a pass that ended in a wall
                                                    // reposition.
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }

                                Log.Line(
                                    () =>
                                        $"- Process {actor.Object.Player.Name}'s {actor.Object.Dashboard.Speed} movement {response.Movement.ToMovementString()} from {position.ToXY()}."
                                );

                                using (Log.Indent)
                                {
                                    // PerformMovement returns the maneuver and direction used. The
                                    // actor can die, or the game can end, during it, so both are
                                    // checked before anything else is tallied.
                                    var result = PerformMovement(actor, response.Movement);

                                    if (!actor.Object.IsAlive)
                                        break;

                                    if (IsGameOver)
                                        break;

                                    // Any maneuver other than Slight adds one ace token. It also
                                    // adds the sum of every positive ExtraAce from active cards'
                                    // MovementDrive rules; for example, cards giving 1 and 2 raise
                                    // the count by 1 + 3 = 4 in total.
                                    if (result.Maneuver != Maneuver.Slight)
                                    {
                                        var extra = 0;

                                        Log.Line(
                                            () => "- Apply leftover points to ace token count."
                                        );
                                        ++actor.Object.Dashboard.AceTokenCount;

                                        var extraAce = actor
                                            .Object.State.Active()
                                            .Select(x => (x.Value, x.Value.Card.GetRules(RoundSequence.MovementDrive, actor).ExtraAce(actor.Object.Dashboard)))
                                            .Where(x => x.Item2 > 0)
                                            .OrderBy(x => x.Value.Card.Id)
                                            .ToArray();

                                        if (extraAce.Any())
                                        {
                                            extra = extraAce.Sum(x => x.Item2);
                                            Log.Line(() => $"- Gain {extra} additional leftover points to ace token count from {extraAce.Select(x => $"{x.Item1.Card.Name} _(Suit {x.Item1.Card.Id})_").Join(", ")}.");
                                            actor.Object.Dashboard.AceTokenCount += extra;
                                        }
                                    }

                                    // A move with no direction skips both the maneuver tally and
                                    // the maneuver roll. Maneuvers other than D0 through D4 are
                                    // rolled for but not tallied.
                                    if (result.Direction != Direction.None)
                                    {
                                        switch (result.Maneuver)
                                        {
                                            case Maneuver.D0:
                                                ++Game.Records.GetOrAdd(actor.Object).ManeuverD0;
                                                break;
                                            case Maneuver.D1:
                                                ++Game.Records.GetOrAdd(actor.Object).ManeuverD1;
                                                break;
                                            case Maneuver.D2:
                                                ++Game.Records.GetOrAdd(actor.Object).ManeuverD2;
                                                break;
                                            case Maneuver.D3:
                                                ++Game.Records.GetOrAdd(actor.Object).ManeuverD3;
                                                break;
                                            case Maneuver.D4:
                                                ++Game.Records.GetOrAdd(actor.Object).ManeuverD4;
                                                break;
                                        }

                                        // The maneuver roll happens only when the request asks for
                                        // at least one die, and its outcome is applied to the same
                                        // movement result.
                                        var diceRequest = GetDiceForManeuver(actor, result.Maneuver);

                                        if (diceRequest.TotalDice > 0)
                                        {
                                            var rollResult = RollForManeuver(actor, result.Maneuver, diceRequest);
                                            ApplyManeuverRoll(actor, result, rollResult);
                                        }
                                    }

                                    // Movement repeats until the move's number reaches the speed's
                                    // count. For example, with a count of 2, Number 1 asks for
                                    // another pass and Number 2 ends it.
                                    broke =
                                        response.Movement.Number >= actor.Object.Dashboard.NumberOfMovementForSpeed;
                                }

                                break;

                            case SequenceOfPlay.Combat:
                            {
                                // The target list is non-empty here, because the pass loop exits
                                // when there are no targets. This turn's nearest, farthest and
                                // mean distances are each added as one entry to tallies that the
                                // end report summarizes with Min, Mean and Max.
                                var distanceStack = targets.Select(x => x.DistanceToBody)
                                    .Aggregate(TallyF.Seed, (a, b) => a + b);
                                Game.Records.GetOrAdd(actor.Object).MinTargetDistance += distanceStack.Min;
                                Game.Records.GetOrAdd(actor.Object).MaxTargetDistance += distanceStack.Max;
                                Game.Records.GetOrAdd(actor.Object).AvgTargetDistance += distanceStack.Mean;

                                // FromSides holds the arcs of the one who looks, so the target's sides
                                // facing the attacker come from the target's own view.
                                var targetMapping = targets.ToDictionary(x => x.Actor, x => targetMap[x.Actor].First(y => y.Actor == actor).FromSides);
                                
                                if (targets.Any())
                                {
                                    // CombatTurns counts combat phases in which this actor had
                                    // targets. The end report divides per-turn figures by it.
                                    ++Game.Records.GetOrAdd(actor.Object).CombatTurns;

                                    Log.Line(() => $"{actor.Object.Player.Name}");

                                    using (Log.Indent)
                                    {
                                        LogTargets(targets, targetMapping);
                                    }
                                }

                                // Only crew cards attack: all driver cards first, then gunner
                                // cards.
                                foreach (var c in actor.Object.State.Active().Where(x => x.Key == Sides.None && x.Value.Card.Subtype == CardSubtype.Driver)
                                             .Concat(actor.Object.State.Active()
                                                 .Where(x => x.Key == Sides.None && x.Value.Card.Subtype == CardSubtype.Gunner)))
                                {
                                    if (IsGameOver)
                                        break;

                                    // A null result means this crew card has no weapon and target
                                    // pairing, so it makes no attack.
                                    var wt = ChooseWeaponTarget(actor, targets, c.Value.Card);

                                    if (wt is null)
                                        continue;

                                    // Of the target's sides facing the attacker, the one with the
                                    // lowest armor level is chosen; ties go in BasicSides order.
                                    var side = ObjectUtility.X(targetMapping[wt.Value.Target.Actor], sides => Car.BasicSides.Where(y => sides.HasFlag(y)))
                                        .OrderBy(x => wt.Value.Target.Actor.Object.Dashboard.Armor[x])
                                        .First();

                                    Log.Line(
                                        () =>
                                            $"- Targeting **{wt.Value.Target.Actor.Object.Player.Name}** _(.{side.ToNameValue()})_ with {wt.Value.Status.Card.MountedNameMarkdown(wt.Value.Side)}."
                                    );

                                    // Mounted weapons are counted under the side they are mounted
                                    // on. Every other card type counts as a sidearm attack.
                                    if (wt.Value.Status.Card.Type == CardType.Weapon)
                                    {
                                        ++Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(wt.Value.Side).MountedWeaponAttacks;
                                    }
                                    else
                                    {
                                        ++Game.Records.GetOrAdd(actor.Object).SidearmAttacks;
                                    }

                                    // Targeted is counted on the defender's chosen side before any
                                    // roll, so misses are included.
                                    ++Game.Records.GetOrAdd(wt.Value.Target.Actor.Object).Side.GetOrAdd(side).Targeted;

                                    using (Log.Indent)
                                    {
                                        // The cast requires every card picked as a weapon, mounted
                                        // or sidearm, to be a WeaponCard; any other card class
                                        // would throw here.
                                        var weapon = (WeaponCard)wt.Value.Status.Card;

                                        if (Log.Verbose)
                                        {
                                            Log.Debug(Utility.WrapBorder(weapon.ToTextCard(true), Border.Box));
                                        }

                                        var attackRoll = RollForAttack(
                                            actor,
                                            c.Value.Card,
                                            wt.Value.Status,
                                            wt.Value.Target
                                        );

                                        // Damage is derived from the attack roll's icons. The
                                        // gross figures are recorded before cover and defense
                                        // reduce them.
                                        var attackDamage = weapon.GetAttackDamage(attackRoll.IconCount);

                                        if (wt.Value.Status.Card.Type == CardType.Weapon)
                                        {
                                            Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(wt.Value.Side).GrossMountedWeaponAttackDamage += attackDamage.Sum();
                                        }
                                        else
                                        {
                                            Game.Records.GetOrAdd(actor.Object).GrossSidearmAttackDamage += attackDamage.Sum();
                                        }

                                        if (attackDamage.Any())
                                        {
                                            Log.Line(
                                                () => $"- Attack hit with {attackDamage.Markdown()}."
                                            );
                                        }

                                        // Cover shields are subtracted by Negate before the
                                        // defense roll. A null or zero level leaves the damage
                                        // unchanged.
                                        var shieldsFromCover = ShieldsFromCover(actor, wt.Value.Target);

                                        if (shieldsFromCover > 0)
                                        {
                                            Log.Line(
                                                () =>
                                                    $"- Reduce damage by Defender's Shields from Cover level of {shieldsFromCover}."
                                            );
                                            attackDamage = attackDamage.Negate(shieldsFromCover.Value);
                                        }

                                        // The decrease is half the distance, truncated. For
                                        // example, 5.9 gives 2 and 1.9 gives 0. A weapon whose
                                        // body text carries the re-roll penalty takes 2 more off,
                                        // floored at 0, so 7 gives 3 and then 1.
                                        var rangeLevelDecrease =
                                            (int)(wt.Value.Target.DistanceToBody / 2.0);

                                        if (weapon.BodyText?.Contains("The defender gets 2 fewer range re-rolls when you attack with this weapon.") == true)
                                            rangeLevelDecrease = Math.Max(0, rangeLevelDecrease - 2);

                                        // Without a defense roll, the damage after cover is what
                                        // gets applied.
                                        var resultDamage = attackDamage;

                                        // When nothing is defendable, no defense roll is made and
                                        // nothing is added to DefendedDamage.
                                        if (!attackDamage.AnyDefendable())
                                        {
                                            Log.Line("- No damage to defend.");
                                        }
                                        else
                                        {
                                            // The defender's defense cards add their dice inside
                                            // RollForDefense.
                                            var extraDefensiveDice = RollRequest.None;

                                            // The defense uses the defender's side that was chosen
                                            // earlier, together with the range decrease and the
                                            // distance to the body.
                                            var defenseRoll = RollForDefense(
                                                wt.Value.Target.Actor,
                                                side,
                                                weapon,
                                                attackDamage,
                                                extraDefensiveDice,
                                                rangeLevelDecrease,
                                                wt.Value.Target.DistanceToBody
                                            );

                                            // SkidShield icons cancel damage. The log line appears
                                            // only when some damage remains and the amount
                                            // actually changed.
                                            if (defenseRoll.IconCount.SkidShield > 0)
                                            {
                                                resultDamage = attackDamage.Negate(defenseRoll.IconCount.SkidShield);

                                                if (resultDamage.Any() && !Equals(resultDamage, attackDamage))
                                                {
                                                    Log.Line(
                                                        () => $"- Increase defense from {attackDamage.Markdown()} to {resultDamage.Markdown()}."
                                                    );
                                                }
                                            }

                                            // One entry is added per defense attempt, including
                                            // zero when nothing was cancelled. For example, 5
                                            // attacking and 3 resulting adds 2. The end report
                                            // uses this tally's Count as attempts per side.
                                            Game.Records.GetOrAdd(wt.Value.Target.Actor.Object).Side.GetOrAdd(side).DefendedDamage += (attackDamage.Sum() - resultDamage.Sum());
                                        }

                                        var resultSum = resultDamage.Sum();
                                        // Every attack adds its net sum, zero for a miss, so the
                                        // tally's Mean is net damage per attack and its Min can be
                                        // 0.
                                        Game.Records.GetOrAdd(actor.Object).NetAttackDamageTally += resultSum;

                                        // An attack that leaves no damage after cover and defense
                                        // counts as a miss, under its mount side or as a sidearm
                                        // miss.
                                        if (!resultDamage.Any())
                                        {
                                            Log.Line("- No damage to apply.");

                                            if (wt.Value.Status.Card.Type == CardType.Weapon)
                                                ++Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(wt.Value.Side).MountedWeaponMisses;
                                            else
                                                ++Game.Records.GetOrAdd(actor.Object).SidearmMisses;
                                        }
                                        else
                                        {
                                            if (wt.Value.Status.Card.Type == CardType.Weapon)
                                                Game.Records.GetOrAdd(actor.Object).Side.GetOrAdd(wt.Value.Side).NetMountedWeaponAttackDamage += resultSum;
                                            else
                                                Game.Records.GetOrAdd(actor.Object).NetSidearmAttackDamage += resultSum;

                                            // Only a strictly greater sum replaces the best
                                            // attack, so the earliest of equal attacks is kept.
                                            if (resultSum > (Game.Records.GetOrAdd(actor.Object).MaxNetDamageAttack?.Result.Sum() ?? 0))
                                            {
                                                Game.Records.GetOrAdd(actor.Object).MaxNetDamageAttack = new AttackEvent
                                                {
                                                    RoundIndex = roundIndex,
                                                    From = wt.Value.Side,
                                                    Weapon = wt.Value.Status.Card,
                                                    To = side,
                                                    Target = wt.Value.Target.Actor.Object,
                                                    Result = resultDamage
                                                };
                                            }

                                            // The hit is animated before it is applied. The draw
                                            // is shown over four visible ranges, each starting at
                                            // 0 or ending at 1, with one half-step frame each, and
                                            // then it is removed.
                                            var combatDraw = new CombatDraw()
                                            {
                                                Target = wt.Value.Target.Actor,
                                                Damage = resultSum
                                            };

                                            actor.Object.Combat.Add(combatDraw);

                                            foreach (var visible in new Range<float>[] {
                                                new(0, GoldenRatio.BF),
                                                new(0, GoldenRatio.AF),
                                                new(GoldenRatio.BF, 1),
                                                new(GoldenRatio.AF, 1)
                                            })
                                            {
                                                combatDraw.Visible = visible;
                                                PlayfieldDrawer.Next(0.5f);
                                            }

                                            actor.Object.Combat.Clear();

                                            // Damage lands on the side picked from the defender's
                                            // view after the animation frames have been taken.
                                            ApplyAttackResult(
                                                wt.Value.Target.Actor.Object,
                                                side,
                                                resultDamage
                                            );

                                            // Two wrench icons on a weapon with this flag damage
                                            // the weapon itself by one. The weapon flips as soon
                                            // as its remaining durability reaches zero.
                                            if ((attackRoll.IconCount.Wrench >= 2) && weapon.IsTwoWrenchResultOneDamage)
                                            {
                                                ++wt.Value.Status.Damage;
                                                Log.Line(
                                                    () => $"- Add one additional damge from two wrenches for weapon."
                                                );

                                                if (wt.Value.Status.RemainingDurability == 0)
                                                    wt.Value.Status.Flip(roundIndex);
                                            }
                                        }

                                        // Mounted weapons are marked used for the round, while
                                        // sidearms are never marked. ResetUsedStatus clears the
                                        // marks at the end of the round.
                                        if (weapon.Type != CardType.Sidearm)
                                            wt.Value.Status.Used = true;

                                        // One-shot weapons flip after a single use, whether it hit
                                        // or missed.
                                        if (weapon.Restrictions?.Contains(Restriction.OneShot) == true)
                                        {
                                            wt.Value.Status.Flip(roundIndex);
                                        }
                                    }
                                }

                                // Extinguishing costs two control tokens per side, so it is
                                // skipped entirely with fewer than two.
                                if (IsGameOver || actor.Object.Dashboard.ControlTokenCount < 2)
                                    break;

                                // The first active card by Id whose ManageFires rules allow paying
                                // two control tokens is only named in the log; having any such
                                // card enables the step.
                                var extinguishRules = actor
                                    .Object.State.Active()
                                    .Select(x => new { CardStatus = x.Value, Rules = x.Value.Card.GetRules(RoundSequence.ManageFires, actor) })
                                    .OrderBy(x => x.CardStatus.Card.Id)
                                    .FirstOrDefault(x =>
                                        x.Rules.PayTwoControlExtinguishOneFire
                                    );

                                if (extinguishRules is null)
                                    break;

                                // Sides whose state isn't Normal are taken in random order, and
                                // each one handled costs 2 tokens and clears only its Fire bit.
                                // For example, 5 tokens and three such sides clear two sides and
                                // leave 1 token.
                                foreach (
                                    var side in Car.BasicSides.Where(x => actor.Object.Dashboard.State[x] != SideStates.Normal).Shuffle()
                                )
                                {
                                    if (actor.Object.Dashboard.ControlTokenCount < 2)
                                        continue;

                                    actor.Object.Dashboard.ControlTokenCount -= 2;
                                    actor.Object.Dashboard.State.Set(
                                        side,
                                        actor.Object.Dashboard.State[side] & ~SideStates.Fire
                                    );
                                    Log.Line(
                                        () =>
                                            $"- Extinguish fire on {extinguishRules.CardStatus.Card.Name} _(Suit {extinguishRules.CardStatus.Card.Id})_ on {side.ToNameValue()} side."
                                    );
                                }

                                break;
                            }
                            // Leftover tokens are recorded before they are zeroed, and a round
                            // ending with no control tokens counts as out of control. Resetting
                            // used status frees mounted weapons for the next round.
                            case SequenceOfPlay.EndOfRound:
                                var records = Game.Records.GetOrAdd(actor.Object);
                                records.AceTokenCount += actor.Object.Dashboard.AceTokenCount;
                                records.ControlTokenCount += actor.Object.Dashboard.ControlTokenCount;
                                if (actor.Object.Dashboard.ControlTokenCount == 0)
                                    ++records.OutOfControl;

                                actor.Object.State.ResetUsedStatus();
                                actor.Object.Dashboard.ControlTokenCount = 0;
                                actor.Object.Dashboard.AceTokenCount = 0;
                                break;
                        }
                    }
                }
            }

            // The round is recorded even when the game ended partway through it.
            Game.Rounds.Add(Game.CurrentRound);
        }

        // Stopping here fixes Elapsed, so the logged duration, the derived start time and the
        // returned Duration all match.
        Stopwatch.Stop();

        // The start time is derived as the current UTC time minus the elapsed time.
        SimStartTime = DateTimeUtility.ToIso8601(DateTime.UtcNow - Stopwatch.Elapsed);

        Log.Break();
        Log.Heading(1, "End of Simulation");
        // Monte Carlo runs skip the whole Markdown report and only append CSV rows below.
        if (IsMonteCarloMode == false)
        {
            Log.Heading(2, "Records");
            Log.Line($"- **Rounds** {Game.Rounds.Count}");
            Log.Line($"- **Duration** {Stopwatch.Elapsed.ToRelativeHumaneString(detailDepth: 3)}");
            Log.Line("- **Health** (remaining durability)");
            using (Log.Indent)
            {
                // Cars are ranked by remaining durability from highest to lowest, with ties broken
                // by player name. The value is printed as a percentage with one decimal.
                foreach (
                    var entry in Game
                        .Records.OrderByDescending(x => x.Key.State.RemainingDurability)
                        .ThenBy(x => x.Key.Player.Name)
                )
                {
                    Log.Line($"- **{entry.Key.State.RemainingDurability:0.0%}**: {entry.Key.Markdown}");
                }
            }

            Log.Line("- **Best Attack** (maximum net damage)");
            using (Log.Indent)
            {
                // Only cars that landed at least one damaging attack appear here, ranked by that
                // attack's net sum.
                foreach (
                    var entry in Game
                        .Records.Where(x => x.Value.MaxNetDamageAttack is not null)
                        .OrderByDescending(x => x.Value.MaxNetDamageAttack.Result.Sum())
                        .ThenBy(x => x.Key.Player.Number)
                        .ThenBy(x => x.Key.Player.Name)
                )
                {
                    Log.Line(
                        $"- {entry.Value.MaxNetDamageAttack.Result.Markdown()}: **{entry.Key.Markdown}** with {entry.Value.MaxNetDamageAttack.Weapon.MountedNameMarkdown(entry.Value.MaxNetDamageAttack.From)} in {(entry.Value.MaxNetDamageAttack.RoundIndex + 1).ToPlaceString()} round to {entry.Value.MaxNetDamageAttack.To.ToNameValue().ToLowerInvariant()} side of **{entry.Value.MaxNetDamageAttack.Target.Markdown}**"
                    );
                }
            }

            LogRecords("- **Combat Rating**", x => x.CombatRating);
            LogRecords("- **Movement Rating**", x => x.MovementRating);
            LogRecords("- **Net Damage / Attack**", x => x.NetAttackDamageTally.Mean);
            LogRecords("- **Min Net Attack Damage**", x => x.NetAttackDamageTally.Min, -1f);
            LogRecords("- **Net Attack Damage / Combat Turn**", x => x.NetAttackDamageTally.Sum / x.CombatTurns);
            LogRecords("- **Net Attack Damage**", x => x.NetAttackDamageTally.Sum);
            LogRecords("- **Attacks / Combat Turn**", x => x.Attacks / (float)x.CombatTurns);
            LogRecords("- **Combat Turns**", x => x.CombatTurns);
            LogRecords("- **Attacks**", x => x.Attacks);
            LogRecords("- **Misses**", x => x.Misses);
            LogRecords("- **Weapon Attacks**", x => x.WeaponAttacks);
            LogRecords("- **Weapon Misses**", x => x.WeaponMisses);
            LogRecordsBySide("- **Weapon Attacks** (by mount)", x => x.MountedWeaponAttacks);
            LogRecordsBySide("- **Weapon Misses** (by mount)", x => x.MountedWeaponMisses);
            LogRecords("- **Sidearm Attacks**", x => x.SidearmAttacks);
            LogRecords("- **Sidearm Misses**", x => x.SidearmMisses);
            LogRecords("- **Attack Damage**", x => x.NetAttackDamage);
            LogRecords("- **Weapon Attack Damage**", x => x.NetWeaponAttackDamage);
            LogRecordsBySide("- **Weapon Attack Damage** (by mount)", x => x.NetMountedWeaponAttackDamage);
            LogRecords("- **Sidearm Attack Damage**", x => x.NetSidearmAttackDamage);
            LogRecords("- **Defended Damage / Attempt**", x => x.AvgDefendedDamage);
            LogRecordsBySide("- **Defended Damage / Attempt** (by side)", x => x.DefendedDamage.Mean);
            LogRecords("- **Defended Damage**", x => x.DefendedDamage);
            LogRecordsBySide("- **Defended Damage** (by side)", x => x.DefendedDamage.Sum);
            LogRecords("- **Defense Attempts**", x => x.DefenseAttempts);
            LogRecordsBySide("- **Defense Attempts** (by side)", x => x.DefendedDamage.Count);
            LogRecords("- **Targeted**", x => x.Targeted);
            LogRecordsBySide("- **Targeted** (by side)", x => x.Targeted);
            LogRecordsBySide("- **Targetable** (by side)", x => x.Targetable);
            LogRecords("- **Internal Damage Cards Drawn**", x => x.InternalDamageCardsDrawn);
            LogRecords("- **Sides on Fire**", x => x.SidesOnFire);
            LogRecords("- **Fire Burns**", x => x.FireBurns);
            LogRecords("- **Max Sides on Fire**", x => x.MaxSidesOnFire);
            LogRecords("- **Average Speed**", x => x.AverageSpeed);
            LogRecords("- **Distance Traveled**", x => x.DistanceTraveled);
            LogRecords("- **Out of Control** (end of round)", x => x.OutOfControl);
            LogRecords("- **Spin Outs**", x => x.SpinOuts);
            LogRecords("- **Maneuvers**", x => x.Maneuvers);
            LogRecords("- **Leftover Control (avg)**", x => x.ControlTokenCount.Mean);
            LogRecords("- **Leftover Ace (avg)**", x => x.AceTokenCount.Mean);
            LogRecords("- **Average Spin Out Severity**", x => x.AverageSpinOutSeverity);
            LogRecords("- **Collision Damage**", x => x.CollisionDamage);
            LogRecords("- **Collisions**", x => x.Collisions);
            LogRecords("- **Collisions Caused**", x => x.CollisionsInitiated);
            LogRecords("- **Stuck**", x => x.Stuck);
            // The distance rows summarize the per-turn tallies from combat. For example, Min of
            // the closest-target tally is the nearest any target ever came, and Max of the
            // farthest-target tally is the widest spread seen.
            LogRecords("- **Min Closest Target**", x => x.MinTargetDistance.Min, float.MinValue);
            LogRecords("- **Avg Closest Target**", x => x.MinTargetDistance.Mean, float.MinValue);
            LogRecords("- **Max Closest Target**", x => x.MinTargetDistance.Max, float.MinValue);

            LogRecords("- **Min Average Target**", x => x.AvgTargetDistance.Min, float.MinValue);
            LogRecords("- **Avg Average Target**", x => x.AvgTargetDistance.Mean, float.MinValue);
            LogRecords("- **Max Average Target**", x => x.AvgTargetDistance.Max, float.MinValue);

            LogRecords("- **Min Farthest Target**", x => x.MaxTargetDistance.Min, float.MinValue);
            LogRecords("- **Avg Farthest Target**", x => x.MaxTargetDistance.Mean, float.MinValue);
            LogRecords("- **Max Farthest Target**", x => x.MaxTargetDistance.Max, float.MinValue);        
    
            Log.Heading(2, "Dashboards");
            LogPlayerDashboardStatus();

            Log.Heading(2, "Status");
            LogPlayerCarBuildStatus();

            Log.Break();
            Log.Line("<div class=\"footer\">###</div>");
        }

        // Saving here and the CSV append below share the same lock object, so any games using it
        // write their files one at a time.
        lock (@lock)
        {
            DrawStepper.Save(OutputPath);
            PlayfieldDrawer.Save(OutputPath);
        }

        if (IsOutputGif)
        {
            // A blank line ends the footer's HTML block, so the link definition is read as Markdown.
            Log.Line();
            // Defines the link used by the placeholder image near the top of the report, pointing
            // at a GIF named after the output file.
            Log.Line(
                $"[:Gameplay:]: {System.IO.Path.GetFileNameWithoutExtension(OutputPath)}.gif \"Gameplay recording\""
            );
        }

        if (IsMonteCarloMode)
        {
            lock (@lock)
            {
                // An empty directory means the path has no folder part, so the CSV goes beside it
                // in the working directory without creating anything.
                var outputDirectory = System.IO.Path.GetDirectoryName(OutputPath) ?? "";
                if (!string.IsNullOrWhiteSpace(outputDirectory))
                    Directory.CreateDirectory(outputDirectory);

                var outputLogFile = System.IO.Path.Combine(
                    outputDirectory,
                    System.IO.Path.GetFileNameWithoutExtension(OutputPath) + ".csv"
                );
                // The header row is written only when neither the flag nor an existing file shows
                // that one is already there; after that, each game only appends rows.
                if (!OutputLogExists && !File.Exists(outputLogFile))
                {
                    Console.WriteLine($"Logging sim output to {outputLogFile} ...");
                    File.AppendAllLines(outputLogFile, new[] { Utility.Join(ColumnNames, ",") });
                    OutputLogExists = true;
                }

                Console.WriteLine($"Logging sim {SimNumber} for {Log.Seed} ...");
                // Each car gets one row, built from its record and its index at the table.
                var nameValues = Game.Table.Cars.Select(x => (x.Object, Game.Records.GetOrAdd(x.Object))).Indexed();

                File.AppendAllLines(
                    outputLogFile,
                    nameValues.Select(
                        x =>
                            ColumnString(x)
                    )
                );
            }
        }

        // Cars is a deferred Select over the table's cars, so it is evaluated when read.
        return new GameStatistics
        {
            Cars = Game.Table.Cars.Select(x => x.Object),
            Duration = Stopwatch.Elapsed,
            Rounds = Game.Rounds.Count,
            Records = Game.Records
        };
    }
}
