
/*
 * The six die faces, numbered 1 to 6, each shown as a three-character symbol string.
 */
namespace Jallalio.CarWars
{
	public enum DiceSide : byte
	{
		[Display("$ $")] DoubleSkidShield = 1,
		[Display(" $ ")] SkidShield,
		[Display("X X")] DoubleWrench,
		[Display(" X ")] Wrench,
		[Display(" * ")] Hit,
		[Display("* *")] DoubleHit,
	}
}
