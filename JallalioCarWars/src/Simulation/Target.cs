/*
 * Snapshot of a target car actor: its position and heading, its vector, distance and relative
 * angle to a body, and its sides, all set at initialization.
 */
using System.Numerics;

namespace Jallalio.CarWars.Simulation;

public class Target
{
    public Actor<Car> Actor { get; init; } = default!;
    public Vector2 Position { get; init; } = default!;
    public float Heading { get; init; } = default!;
    public Vector2 VectorToBody { get; init; }
    public float DistanceToBody { get; init; }
    public float RelativeAngleToBody { get; init; }
    public Sides FromSides { get; init; } = default!;
}
