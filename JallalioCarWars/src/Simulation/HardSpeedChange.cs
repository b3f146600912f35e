/*
 * Three exclusive choices rather than flags, with None as 0 and as the default.
 */
namespace Jallalio.CarWars.Simulation;

public enum HardSpeedChange
{
	None = 0,
	HardAccelerate = 1,
	HardBrake = 2,
}
