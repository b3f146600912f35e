/*
 * Exposes the kind of an obstacle as ObstacleTypes flags, so callers can test its collision bit.
 */
namespace Jallalio.CarWars.Simulation;

public interface IObstacle
{
	ObstacleTypes Type { get; }
}
