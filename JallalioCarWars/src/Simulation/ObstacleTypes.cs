/*
 * Heavy is 5 and Wall is 9, and both include CausesCollision 1; Light 2 and DriveThrough 0 do not.
 */
namespace Jallalio.CarWars.Simulation;

[Flags]
public enum ObstacleTypes : byte
{
	DriveThrough = 0,
	CausesCollision = 1 << 0,
	Light = 1 << 1,
	Heavy = 1 << 2 | CausesCollision,
	Wall = 1 << 3 | CausesCollision,
}
