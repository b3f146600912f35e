
/*
 * Bundles a fire-management, a speed-adjustment and a movement response, each settable only at
 * initialization.
 */
namespace Jallalio.CarWars.Simulation;

public class SequenceResponse
{
    public ManageFiresResponse ManageFires { get; init; } = default!;

    public AdjustSpeedResponse AdjustSpeed { get; init; } = default!;

    public MovementResponse Movement { get; init; } = default!;
}
