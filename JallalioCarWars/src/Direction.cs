
/*
 * Turn direction as a signed value: Left is -1, Right is 1, and None is named Straight.
 */
namespace Jallalio.CarWars
{
	public enum Direction : sbyte
	{
		[Name("Left")] Left = -1,
		[Name("Straight")] None = 0,
		[Name("Right")] Right = 1,
	}
}
