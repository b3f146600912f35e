/*
 * Records one combat line: the source side, the target car and side, the damage, and the visible
 * range, which defaults to 0 to 1.
 */
using System;

namespace Jallalio.CarWars.Simulation;

public class CombatDraw
{
    public Range<float> Visible { get; set; } = new(0f, 1f);
    public Sides SourceSide { get; init; }
    public Actor<Car> Target { get; init; } = null!;
    public Sides TargetSide { get; init; }
    public int Damage { get; init; }
}
