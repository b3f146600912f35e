/*
 * Ranks the six dice colors for re-rolling by a bot in each of three steps: maneuvering, attacking
 * and defending. The rank comes either as a number from 1 to 6 for one color or as all six colors
 * in rank order. The two ReRollPriority overloads encode the same orders, so a change to one must
 * be made to the other too.
 */
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public class BotService : Service
{
    private DiceRoller Roller { get; }

    public BotService(DiceRoller roller)
    {
        Roller = roller;
    }

    /// <summary>
    /// Maps a step and a color to its rank; for example, Attacking with Yellow gives 1 and
    /// Attacking with White gives 4. Black is 6 in every step. An unlisted step or color throws
    /// NotImplementedException rather than returning a default.
    /// </summary>
    public int ReRollPriority(BotStep step, DiceColor color) =>
        step switch
        {
            BotStep.Maneuvering => color switch
            {
                DiceColor.White => 1,
                DiceColor.Yellow => 2,
                DiceColor.Green => 3,
                DiceColor.Blue => 4,
                DiceColor.Red => 5,
                DiceColor.Black => 6,
                _ => throw new NotImplementedException(),
            },
            BotStep.Attacking => color switch
            {
                DiceColor.Yellow => 1,
                DiceColor.Green => 2,
                DiceColor.Blue => 3,
                DiceColor.White => 4,
                DiceColor.Red => 5,
                DiceColor.Black => 6,
                _ => throw new NotImplementedException(),
            },
            BotStep.Defending => color switch
            {
                DiceColor.Blue => 1,
                DiceColor.Red => 2,
                DiceColor.White => 3,
                DiceColor.Yellow => 4,
                DiceColor.Green => 5,
                DiceColor.Black => 6,
                _ => throw new NotImplementedException(),
            },
            _ => throw new NotImplementedException(),
        };

    /// <summary>
    /// Yields the colors in the same order as the ranks above, rank 1 first, so Defending starts
    /// with Blue and then Red. As an iterator, it runs only when enumerated. A step with no case
    /// yields an empty sequence instead of throwing.
    /// </summary>
    public IEnumerable<DiceColor> ReRollPriority(BotStep step)
    {
        switch (step)
        {
            case BotStep.Maneuvering:
                yield return DiceColor.White;
                yield return DiceColor.Yellow;
                yield return DiceColor.Green;
                yield return DiceColor.Blue;
                yield return DiceColor.Red;
                yield return DiceColor.Black;
                break;
            case BotStep.Attacking:
                yield return DiceColor.Yellow;
                yield return DiceColor.Green;
                yield return DiceColor.Blue;
                yield return DiceColor.White;
                yield return DiceColor.Red;
                yield return DiceColor.Black;
                break;
            case BotStep.Defending:
                yield return DiceColor.Blue;
                yield return DiceColor.Red;
                yield return DiceColor.White;
                yield return DiceColor.Yellow;
                yield return DiceColor.Green;
                yield return DiceColor.Black;
                break;
        }
    }
}
