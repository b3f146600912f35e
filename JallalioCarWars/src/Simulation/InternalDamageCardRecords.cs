/*
 * Counts how many times one type of internal damage card was drawn.
 */
namespace Jallalio.CarWars.Simulation;

public class InternalDamageCardRecords
{
    public int DrawnCount { get; set; }
}
