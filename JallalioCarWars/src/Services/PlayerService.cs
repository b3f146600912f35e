/*
 * Holds a dice roller passed in at construction, for player-related service work.
 */
namespace Jallalio.CarWars.Services;

public class PlayerService : Service
{
    private DiceRoller Roller { get; }

    public PlayerService(DiceRoller roller)
    {
        Roller = roller;
    }
}
