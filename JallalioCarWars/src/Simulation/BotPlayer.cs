/*
 * Drives a computer-controlled player by answering each step of the sequence of play. At each
 * round start it draws a personality at random from those its BotRules allow, or switches to
 * Desperate, which then lasts, once armor is gone on enough sides. During movement it sets a speed
 * on the first move only. It then picks a direction and maneuver, either to turn when its sensor
 * touches an obstacle or by personality, matching maneuvers to the target's angle with the angle
 * helpers. Steps it does not handle get an empty response.
 */
using Box2DSharp.Dynamics;
using Jallalio.CarWars.Cards;


namespace Jallalio.CarWars.Simulation;

public class BotPlayer : Player
{
    /// <summary>
    /// Shared by all bots: maps each BotRules value to the non-desperate personalities it allows,
    /// filled on first use at round start.
    /// </summary>
    private static IDictionary<BotRules, IReadOnlyList<BotPersonality>> AllowedPersonalities { get; } = new Dictionary<BotRules, IReadOnlyList<BotPersonality>>();

    /// <summary>
    /// Picks the option whose reference angle is nearest the target's absolute angle; if none of
    /// the options is among those ManeuverAngleDistances yields, First throws.
    /// </summary>
    private Maneuver ClosestManeuver(float target, params Maneuver[] options)
    {
        // OrderBy is stable, so a tie keeps the earlier maneuver in Slight-to-D4 order; a target
        // at 33.75 degrees is 11.25 from both D1 and D2 and gets D1 when both are options.
        return ManeuverAngleDistances(target).Where(o => options.Contains(o.Item1)).OrderBy(o => o.Item2).First().Item1;
    }

    /// <summary>
    /// Lists, in fixed order, each non-desperate personality whose flag is set in BotRules;
    /// Desperate never appears, so an empty list leaves the bot Desperate.
    /// </summary>
    private IEnumerable<BotPersonality> AllowedNonDesperate
    {
        get
        {
            if (BotRules.HasFlag(BotRules.Aggressive))
                yield return BotPersonality.Aggressive;
            if (BotRules.HasFlag(BotRules.Balanced))
                yield return BotPersonality.Balanced;
            if (BotRules.HasFlag(BotRules.Defensive))
                yield return BotPersonality.Defensive;
            if (BotRules.HasFlag(BotRules.CharlesDeMar))
                yield return BotPersonality.CharlesDeMar;
            if (BotRules.HasFlag(BotRules.GoodDog))
                yield return BotPersonality.GoodDog;
        }
    }

    /// <summary>
    /// Gives each maneuver's distance from its reference angle, using the absolute value so left
    /// and right targets score alike. For example, a target at 40 degrees is 5 degrees from D2 and
    /// 17.5 from D1.
    /// </summary>
    internal static IEnumerable<(Maneuver, float)> ManeuverAngleDistances(float target)
    {
        float t = Math.Abs(target);
        // Reference angles are written in degrees and converted, so target is taken in radians:
        // Slight at 6 degrees, then D1 to D4 in 22.5-degree steps.
        yield return (Maneuver.Slight, Math.Abs(t - MathUtility.ToRadians(6)));
        yield return (Maneuver.D1, Math.Abs(t - MathUtility.ToRadians(22.5f)));
        yield return (Maneuver.D2, Math.Abs(t - MathUtility.ToRadians(45)));
        yield return (Maneuver.D3, Math.Abs(t - MathUtility.ToRadians(67.5f)));
        yield return (Maneuver.D4, Math.Abs(t - MathUtility.ToRadians(90)));
    }

    /// <summary>
    /// Turns an angle's sign into a direction with a half-degree dead zone: 1 degree gives
    /// positive, -1 degree gives negative, and 0.2 degree is a coin flip.
    /// </summary>
    private static Direction Decide(float angleToBody, Direction positive, Direction negative)
    {
        if (angleToBody >= MathUtility.ToRadians(0.5f))
            return positive;

        if (angleToBody <= -MathUtility.ToRadians(0.5f))
            return negative;

        // A draw of 1 gives negative, 0 gives positive.
        if (!Static<Random>.Do(o => o.Next(2) == 0))
            return negative;

        return positive;
    }

    /// <summary>
    /// Answers one step of play; each case's when-guard decides whether the bot acts, and any step
    /// or failed guard falls through to an empty response.
    /// </summary>
    public override SequenceResponse Process(SequenceRequest request)
    {
        // The dashboard is read here and, at the speed check, written in place.
        Dashboard dashboard = request.Actor.Object.Dashboard;

        switch (request.Sequence)
        {
            // Null also passes this guard, so the first round start sets a personality; Desperate
            // never matches, so once set it is never replaced.
            case SequenceOfPlay.StartOfRound when Personality is not BotPersonality.Desperate:
                {
                    if (BotRules.HasFlag(BotRules.Desperate))
                    {
                        // With the Desperate rule flag set, three or more basic sides at zero
                        // armor switch the bot to Desperate.
                        if (Car.BasicSides.Count(o => dashboard.Armor[o] == ArmorLevel.Zero) >= 3)
                        {
                            Personality = BotPersonality.Desperate;
                            break;
                        }
                    }

                    // The list depends only on BotRules, so it is looked up in the shared map and
                    // built there from AllowedNonDesperate when absent.
                    IReadOnlyList<BotPersonality> list = AllowedPersonalities.GetOrAdd(BotRules, () => AllowedNonDesperate.ToArray());
                    if (list.Count > 0)
                    {
                        // A fresh uniform pick each round: Next(0, Count) gives an index from 0 to
                        // Count minus 1, so two allowed personalities have even odds.
                        Personality = list[Static<Random>.Do(o => o.Next(0, list.Count))];
                        break;
                    }

                    // With no non-desperate flag set, Desperate is the only choice.
                    Personality = BotPersonality.Desperate;
                    break;
                }
            // Acts only when speed exceeds the maximum: the bot lowers it to the maximum itself
            // and sends an empty response.
            case SequenceOfPlay.CheckSpeed when dashboard.Speed > dashboard.MaxSpeed:
                {
                    dashboard.Speed = dashboard.MaxSpeed;
                    break;
                }
            // Aggressive bots never fight fires; the others only do so with at least two control
            // tokens.
            case SequenceOfPlay.ManageFires when Personality != BotPersonality.Aggressive && dashboard.ControlTokenCount >= 2:
                {
                    // Picks one random entry flagged as burning; FirstOrDefault gives the default
                    // value when none is.
                    Sides sides = dashboard.State.Where(o => o.HasFlag(SideStates.Fire)).Shuffle().FirstOrDefault();
                    // A default value means nothing is burning, so the step ends with the empty
                    // response.
                    if (sides != default)
                        return new SequenceResponse() { ManageFires = new ManageFiresResponse() { Extinguish = sides } };
                    break;
                }
            case SequenceOfPlay.Movement:
                {
                    // Stays null unless MovementCount is zero, so speed is set only on the first
                    // movement.
                    AdjustSpeedResponse adjustSpeedResponse = null;
                    // Steers against the first target on another team; First throws if the request
                    // lists none.
                    Target target = request.Targets.First(o => o.Actor.Object.Player.Team != Team);

                    if (request.MovementCount == 0)
                    {
                        SpeedLevel speed = dashboard.Speed;
                        SpeedLevel desiredSpeed = speed;
                        HardSpeedChange hardSpeed = HardSpeedChange.None;
                        // Each personality moves toward its preferred speed; ++ and -- step the
                        // enum one value, so two in a row make a jump of two.
                        switch (Personality)
                        {
                            case BotPersonality.Aggressive:
                                {
                                    // At Two or below it jumps two steps and asks for a hard
                                    // acceleration only if the result fits MaxSpeed; otherwise the
                                    // plain change is capped later. Three and Five settle to Four,
                                    // and other speeds are kept.
                                    if (speed <= SpeedLevel.Two)
                                    {
                                        desiredSpeed = ++desiredSpeed;
                                        desiredSpeed = ++desiredSpeed;
                                        if (desiredSpeed <= dashboard.MaxSpeed)
                                            hardSpeed = HardSpeedChange.HardAccelerate;
                                    }
                                    else if (speed == SpeedLevel.Three || speed == SpeedLevel.Five)
                                        desiredSpeed = SpeedLevel.Four;
                                    break;
                                }
                            case BotPersonality.Balanced:
                                {
                                    // One step toward Three.
                                    if (speed < SpeedLevel.Three)
                                        desiredSpeed = ++desiredSpeed;
                                    else if (speed > SpeedLevel.Three)
                                        desiredSpeed = --desiredSpeed;
                                    break;
                                }
                            case BotPersonality.Defensive:
                                {
                                    // Aims for Four when the target's FromSides includes Back,
                                    // otherwise Two, moving one step toward it.
                                    SpeedLevel desiredBySide = target.FromSides.HasFlag(Sides.Back) ? SpeedLevel.Four : SpeedLevel.Two;
                                    if (speed < desiredBySide)
                                        desiredSpeed = ++desiredSpeed;
                                    else if (speed > desiredBySide)
                                        desiredSpeed = --desiredSpeed;
                                    break;
                                }
                            case BotPersonality.Desperate:
                                {
                                    // One step toward Two.
                                    if (speed < SpeedLevel.Two)
                                        desiredSpeed = ++desiredSpeed;
                                    else if (speed > SpeedLevel.Two)
                                        desiredSpeed = --desiredSpeed;
                                    break;
                                }
                            case BotPersonality.CharlesDeMar:
                                {
                                    // Below Four it jumps two steps, with a hard acceleration if
                                    // the result fits MaxSpeed; between Four and Five it rises one
                                    // step, and from Five up it keeps its speed.
                                    if (speed < SpeedLevel.Four)
                                    {
                                        desiredSpeed = ++desiredSpeed;
                                        desiredSpeed = ++desiredSpeed;
                                        if (desiredSpeed <= dashboard.MaxSpeed)
                                            hardSpeed = HardSpeedChange.HardAccelerate;
                                    }
                                    else if (speed < SpeedLevel.Five)
                                        desiredSpeed = ++desiredSpeed;
                                    break;
                                }
                            case BotPersonality.GoodDog:
                                {
                                    // Above One it drops two steps and asks for a hard brake only
                                    // if the result is not below zero; otherwise, above Zero, it
                                    // drops one step.
                                    if (speed > SpeedLevel.One)
                                    {
                                        desiredSpeed = --desiredSpeed;
                                        desiredSpeed = --desiredSpeed;
                                        if (desiredSpeed >= 0)
                                            hardSpeed = HardSpeedChange.HardBrake;
                                    }
                                    else if (speed > SpeedLevel.Zero)
                                        desiredSpeed = --desiredSpeed;
                                    break;
                                }
                            // Without a personality the speed is left as it is.
                            case null:
                                break;
                            default:
                                throw new NotImplementedException($"{nameof(BotPlayer)} does not support {nameof(SequenceOfPlay.Movement)} for {Personality} {nameof(Personality)}.");
                        }

                        // Caps the level at MaxSpeed by comparing the underlying sbyte values; a
                        // hard change was chosen only when the level already fit, so the cap never
                        // alters a hard change.
                        desiredSpeed = (SpeedLevel)Math.Min((sbyte)dashboard.MaxSpeed, (sbyte)desiredSpeed);
                        adjustSpeedResponse = new AdjustSpeedResponse() { HardSpeedChange = hardSpeed, SpeedLevel = desiredSpeed };
                    }

                    // Without control tokens the bot goes straight with a Slight maneuver.
                    Direction direction = Direction.None;
                    Maneuver maneuver = Maneuver.Slight;
                    if (dashboard.ControlTokenCount > 0)
                    {
                        bool free = false;
                        // An aggressive bot with front armor left turns only for walls; any other
                        // bot turns for anything flagged CausesCollision.
                        ObstacleTypes turnForObstacleType = Personality == BotPersonality.Aggressive && dashboard.Armor[Sides.Front] > ArmorLevel.Zero ? ObstacleTypes.Wall : ObstacleTypes.CausesCollision;
                        // Overlaps returns null when nothing touches the tk sensor, and the
                        // pattern match treats that as no overlap.
                        if (request.Actor.Overlaps("tk") is IReadOnlyList<Fixture> tkOverlaps && tkOverlaps.Any(o => o.UserData is IObstacle t && t.Type.HasFlag(turnForObstacleType)))
                        {
                            free = true;
                            // The side follows the sign of the body's RelativeAngle to the world
                            // origin: Left when non-negative, Right otherwise, with D2 or D3 drawn
                            // at random.
                            direction = request.Actor.Body.RelativeAngle(System.Numerics.Vector2.Zero) >= 0 ? Direction.Left : Direction.Right;
                            maneuver = Static<Random>.Do(o => o.Next(2)) == 0 ? Maneuver.D2 : Maneuver.D3;
                        }

                        // The obstacle turn takes precedence over the personality's steering.
                        if (!free)
                        {
                            switch (Personality)
                            {
                                case BotPersonality.CharlesDeMar:
                                    {
                                        // Casts -1, 0 or 1, each equally likely, to a Direction.
                                        direction = (Direction)(Static<Random>.Do(o => o.Next(3)) - 1);
                                        maneuver = Maneuver.Slight;
                                        break;
                                    }
                                case BotPersonality.GoodDog:
                                    {
                                        direction = Direction.None;
                                        maneuver = Maneuver.Slight;
                                        break;
                                    }
                                case BotPersonality.Aggressive:
                                    {
                                        // Steers by the sign of the angle to the target, with
                                        // positive giving Left. It stays Slight with the target at
                                        // the front or three or fewer tokens, otherwise it takes
                                        // the nearest of D1 to D3, so 50 degrees gives D2.
                                        direction = Decide(target.RelativeAngleToBody, Direction.Left, Direction.Right);
                                        if (target.FromSides.HasFlag(Sides.Front) || dashboard.ControlTokenCount <= 3)
                                            maneuver = Maneuver.Slight;
                                        else
                                            maneuver = ClosestManeuver(target.RelativeAngleToBody, new Maneuver[] { Maneuver.D1, Maneuver.D2, Maneuver.D3 });
                                        break;
                                    }
                                case BotPersonality.Balanced:
                                    {
                                        // With the target at the front or three or fewer tokens,
                                        // the direction is flipped, so a positive angle gives
                                        // Right, and the maneuver is Slight. Otherwise a positive
                                        // angle gives Left with the nearest of D1 and D2; 30
                                        // degrees is 7.5 from D1 and 15 from D2, so it gives D1.
                                        if (target.FromSides.HasFlag(Sides.Front) || dashboard.ControlTokenCount <= 3)
                                        {
                                            direction = Decide(target.RelativeAngleToBody, Direction.Right, Direction.Left);
                                            maneuver = Maneuver.Slight;
                                        }
                                        else
                                        {
                                            direction = Decide(target.RelativeAngleToBody, Direction.Left, Direction.Right);
                                            maneuver = ClosestManeuver(target.RelativeAngleToBody, new Maneuver[] { Maneuver.D1, Maneuver.D2 });
                                        }
                                        break;
                                    }
                                case BotPersonality.Defensive:
                                    {
                                        // Holds straight with three or fewer tokens or when the
                                        // target's FromSides includes Back; otherwise it makes a
                                        // D1 turn by the angle's sign.
                                        if (dashboard.ControlTokenCount <= 3 || target.FromSides.HasFlag(Sides.Back))
                                        {
                                            direction = Direction.None;
                                            maneuver = Maneuver.Slight;
                                        }
                                        else
                                        {
                                            direction = Decide(target.RelativeAngleToBody, Direction.Left, Direction.Right);
                                            maneuver = Maneuver.D1;
                                        }
                                        break;
                                    }
                                case BotPersonality.Desperate:
                                    {
                                        // Steers by the angle's sign: Slight with three or fewer
                                        // tokens, D1 with more.
                                        direction = Decide(target.RelativeAngleToBody, Direction.Left, Direction.Right);
                                        if (dashboard.ControlTokenCount <= 3)
                                            maneuver = Maneuver.Slight;
                                        else
                                            maneuver = Maneuver.D1;
                                        break;
                                    }
                                case null:
                                    {
                                        direction = Direction.None;
                                        maneuver = Maneuver.Slight;
                                        break;
                                    }
                                default:
                                    throw new NotImplementedException($"{nameof(BotPlayer)} does not support {nameof(SequenceOfPlay.Movement)} for {Personality} {nameof(Personality)}.");
                            }
                        }
                    }

                    // AdjustSpeed is null after the first movement; Number is one past
                    // MovementCount.
                    return new SequenceResponse
                    {
                        AdjustSpeed = adjustSpeedResponse,
                        Movement = new MovementResponse { Number = request.MovementCount + 1, Direction = direction, Maneuver = maneuver }
                    };
                }
        }

        return new SequenceResponse();
    }

    public override string TypeCode
    {
        get
        {
            // The personality is null until the first round start, so the fallback code is shown.
            return Personality?.ToKeyValue() ?? "Und";
        }
    }

    public override string Type
    {
        get
        {
            return Personality?.ToNameValue() ?? "Undefined";
        }
    }

    public BotRules BotRules { get; init; }

    /// <summary>
    /// Granted only when BotRules carries the BonusToken flag.
    /// </summary>
    public override bool OutOfControlBonusToken => BotRules.HasFlag(BotRules.BonusToken);

    /// <summary>
    /// Null until the first start-of-round step, and set only by Process.
    /// </summary>
    private BotPersonality? Personality { get; set; }
}
