/*
 * Defines what a player receives for one step of the sequence of play (the game, the acting car
 * and its targets), plus the response shapes for speed, movement and fire handling.
 */
using System.Collections.Generic;

namespace Jallalio.CarWars.Simulation;

public class SequenceRequest
{
    public SequenceOfPlay Sequence { get; init; }
    public int MovementCount { get; init; }
    public Game Game { get; init; } = null!;
    public Actor<Car> Actor { get; init; } = null!;
    public IReadOnlyList<Target> Targets { get; init; } = null!;
}

public class AdjustSpeedResponse
{
    public SpeedLevel SpeedLevel { get; init; }
    public HardSpeedChange HardSpeedChange { get; init; }
}
public class MovementResponse
{
    public int Number { get; init; }
    public Direction Direction { get; init; }
    public Maneuver Maneuver { get; init; }
    /// <summary>
    /// With Direction.None only the direction name is given. A Slight maneuver is written as the D0
    /// name, then Slight, then the direction. Every other maneuver is written as the maneuver, then
    /// the direction.
    /// </summary>
    public string ToMovementString() => Direction == Direction.None ? Direction.ToNameValue() : Maneuver == Maneuver.Slight ? $"{Maneuver.D0.ToNameValue()} {Maneuver.ToNameValue()} {Direction.ToNameValue()}" : $"{Maneuver.ToNameValue()} {Direction.ToNameValue()}";
}
public class ManageFiresResponse
{
    public Sides Extinguish { get; init; }
}
