/*
 * Holds a round's starting player index, which Game.RoundOrder rotates by, and the cars eliminated
 * in that round.
 */
namespace Jallalio.CarWars.Simulation;

public class Round
{
    public List<Car> Eliminations { get; } = new();
    public int StartingPlayerIndex { get; init; }
}
