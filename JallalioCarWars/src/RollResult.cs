/*
 * Holds the dice set and icon count from one roll; None is one shared empty result.
 */
namespace Jallalio.CarWars;

public class RollResult
{
    public DiceSet DiceSet { get; init; }
    public IconCount IconCount { get; init; }

    public static RollResult None { get; } = new RollResult();
}
